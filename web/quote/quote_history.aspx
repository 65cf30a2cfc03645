<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="basic.Master" Inherits="Quote.Quote.quote_history" Title="报价历史" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<table class="layui-table"><tr><th>ID</th><th>报价单号</th><th>名称</th><th>版本</th><th>客户</th><th>产品</th><th>价格</th></tr>
<asp:Repeater ID="rpt_lists" runat="server"><ItemTemplate><tr><td><%# Eval("id") %></td><td><a href="quote_detail.aspx?id=<%# Eval("id") %>" target="_top"><%# Eval("quotecode") %></a></td><td><%# Eval("quotename") %></td>
<td><%# Eval("revision") %></td><td><%# Eval("customername") %></td><td><%# Eval("productname") %></td><td><%# Eval("price") %></td></tr></ItemTemplate></asp:Repeater>
</table>
</asp:Content>
