<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="basic.Master" Inherits="Quote.Quote.bom_quote_history" Title="BOM报价" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<table class="layui-table"><tr><th>ID</th><th>报价编码</th><th>版本</th><th>价格</th><th>状态</th><th>操作人</th><th>日期</th></tr>
<asp:Repeater ID="rpt_lists" runat="server"><ItemTemplate><tr><td><a href="quote_detail.aspx?id=<%# Eval("id") %>" target="_blank"><%# Eval("id") %></a></td><td><%# Eval("quotecode") %></td><td><%# Eval("revision") %></td><td><%# Eval("price") %></td>
<td><%# Eval("isdraft").ToString() == "1" ? "草稿" : Eval("auditstatus").ToString() == "1" ? "审批通过" : Eval("auditstatus").ToString() == "-1" ? "审批拒绝" : "审批中" %></td><td><%# Eval("opname") %></td><td><%# Eval("createdate", "{0:yyyy-MM-dd}") %></td></tr></ItemTemplate></asp:Repeater>
</table>
</asp:Content>
