<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="Quote.Master" Inherits="quote.quote.quote_detail" Title="报价单详情" ClientIDMode="Static" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<asp:Panel ID="pnl_rotate" runat="server">
<table class="layui-table">
<tr><td>GUID</td><td><asp:Label ID="guid" runat="server" /></td><td>报价单号</td><td><asp:Label ID="quotecode" runat="server" /></td><td>名称</td><td><asp:Label ID="quotename" runat="server" /></td><td>版本</td><td><asp:Label ID="revision" runat="server" /></td></tr>
<tr><td>操作人</td><td><asp:Label ID="opname" runat="server" /></td><td>BOM ID</td><td><asp:Label ID="bomid" runat="server" /></td><td>产品</td><td><asp:Label ID="productcode" runat="server" /> <asp:Label ID="productname" runat="server" /></td><td>BOM版本</td><td><asp:Label ID="bomrevision" runat="server" /></td></tr>
<tr><td>客户</td><td><asp:Label ID="customercode" runat="server" /> <asp:Label ID="customername" runat="server" /></td><td>销售</td><td><asp:Label ID="sellname" runat="server" /></td><td>日期</td><td><asp:Label ID="dt_quotedate" runat="server" /></td><td>数量</td><td><asp:Label ID="quantity" runat="server" /> <asp:Label ID="piece" runat="server" /></td></tr>
<tr><td>税率</td><td><asp:Label ID="tax" runat="server" /></td><td>管理费率%</td><td><asp:Label ID="mgrrate" runat="server" /></td><td>利润费率%</td><td><asp:Label ID="profitrate" runat="server" /></td><td>调整费率%</td><td><asp:Label ID="adjustrate" runat="server" /></td></tr>
<tr><td>工时费用</td><td><asp:Label ID="workprice" runat="server" /></td><td>工时</td><td><asp:Label ID="workhour" runat="server" /></td><td>备注</td><td colspan="3"><asp:Label ID="note" runat="server" /></td></tr>
<tr><td>物料费</td><td><asp:Label ID="materialfee" runat="server" /></td><td>工时费</td><td><asp:Label ID="workfee" runat="server" /></td><td>管理费</td><td><asp:Label ID="mgrfee" runat="server" /></td><td>利润</td><td><asp:Label ID="profitfee" runat="server" /></td></tr>
<tr><td>调整费</td><td><asp:Label ID="adjustfee" runat="server" /></td><td>模具费</td><td><asp:Label ID="toolingcost" runat="server" /></td><td>合计</td><td colspan="3"><asp:Literal ID="total" runat="server" /></td></tr>
</table>
</asp:Panel>
<asp:GridView ID="gv_items" runat="server" AutoGenerateColumns="false" CssClass="layui-table">
<Columns><asp:BoundField DataField="itemcode" HeaderText="编码" /><asp:BoundField DataField="itemname" HeaderText="名称" /><asp:BoundField DataField="spec" HeaderText="规格" />
<asp:BoundField DataField="num" HeaderText="数量" /><asp:BoundField DataField="unit" HeaderText="单位" /><asp:BoundField DataField="price" HeaderText="价格" /><asp:BoundField DataField="currency" HeaderText="货币" />
<asp:BoundField DataField="supplyname" HeaderText="供应商" /><asp:BoundField DataField="leadtime" HeaderText="交货期" /></Columns>
</asp:GridView>
<p><a class="layui-btn" href="quote_edit.aspx?id=<%= id %>">编辑</a> <a class="layui-btn pop" href="quote_detail_quickfix.aspx?quoteid=<%= id %>">快速调整</a> <a class="layui-btn" href="quote_print.aspx?quoteid=<%= id %>" target="_blank">打印</a></p>
</asp:Content>
