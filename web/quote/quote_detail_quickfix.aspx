<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="basic.Master" Inherits="quote.quote.quote_detail_quickfix" Title="快速调整" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<% if (dr != null) { %>
<table class="layui-table">
<tr><td>物料费</td><td><%= dr["materialfee"] %></td><td>模具费</td><td><%= dr["toolingcost"] %></td></tr>
<tr><td>工时</td><td><input id="_workhour" value="<%= dr["workhour"] %>" /></td><td>工时费用</td><td><input id="_workprice" value="<%= dr["workprice"] %>" /></td></tr>
<tr><td>管理费率%</td><td><input id="_mgrrate" value="<%= dr["mgrrate"] %>" /></td><td>利润费率%</td><td><input id="_profitrate" value="<%= dr["profitrate"] %>" /></td></tr>
<tr><td>调整费率%</td><td><input id="_adjustrate" value="<%= dr["adjustrate"] %>" /></td><td>工时费</td><td><%= dr["workfee"] %></td></tr>
<tr><td>管理费</td><td><%= dr["mgrfee"] %></td><td>利润</td><td><%= dr["profitfee"] %></td></tr>
<tr><td>调整费</td><td><%= dr["adjustfee"] %></td><td>价格</td><td><%= dr["price"] %></td></tr>
</table>
<input type="button" class="layui-btn" value="保存" onclick="save()" />
<script>
function save() {
    var d = { t: 'update', quoteid: '<%= quoteid %>' };
    $.each(['_workhour', '_workprice', '_mgrrate', '_profitrate', '_adjustrate'], function (i, k) { d[k] = $('#' + k).val(); });
    $.post('quote_detail_quickfix.aspx', d, function () { location.reload(); });
}
</script>
<% } %>
</asp:Content>
