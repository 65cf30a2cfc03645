<%@ Page Language="C#" AutoEventWireup="true" Inherits="quote.quote.quote_print" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>报价单</title><link rel="stylesheet" href="../lib/layui/css/layui.css" /></head>
<body onload="window.print()">
<h2><asp:Literal ID="quotetitle" runat="server" /></h2>
<p><asp:Label ID="lt_intro" runat="server" /></p>
<table class="layui-table"><tr><th>编码</th><th>名称</th><th>规格</th><th>数量</th><th>单位</th><th>价格</th><th>货币</th><th>供应商</th></tr>
<asp:Repeater ID="rpt_list" runat="server"><ItemTemplate><tr><td><%# Eval("itemcode") %></td><td><%# Eval("itemname") %></td><td><%# Eval("spec") %></td><td><%# Eval("num") %></td><td><%# Eval("unit") %></td><td><%# Eval("price") %></td><td><%# Eval("currency") %></td><td><%# Eval("supplyname") %></td></tr></ItemTemplate></asp:Repeater>
</table>
<table class="layui-table">
<tr><td>物料费</td><td><asp:Label ID="materialfee" runat="server" /></td><td>工时费</td><td><asp:Label ID="workfee" runat="server" /></td><td>管理费</td><td><asp:Label ID="mgrfee" runat="server" /></td></tr>
<tr><td>利润</td><td><asp:Label ID="profitfee" runat="server" /></td><td>调整费</td><td><asp:Label ID="adjustfee" runat="server" /></td><td>模具费</td><td><asp:Label ID="toolingcost" runat="server" /></td></tr>
<tr><td>合计</td><td><asp:Label ID="total" runat="server" /></td><td>备注</td><td colspan="3"><asp:Literal ID="note" runat="server" /></td></tr>
</table>
</body>
</html>
