<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="basic.Master" Inherits="Quote.Quote.Home" Title="首页" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<p><asp:Image ID="img_avtor" runat="server" Width="48" /> <asp:Label ID="lbl_userinfo" runat="server" /> <asp:Label ID="lbl_dept" runat="server" /></p>
<p>BOM <asp:Literal ID="lt_bom" runat="server" /> | 报价 <asp:Literal ID="lt_quote" runat="server" /> | 物料 <asp:Literal ID="lt_material" runat="server" /> | 供应商 <asp:Literal ID="lt_supply" runat="server" /></p>
<h3>最新BOM</h3>
<asp:ListView ID="lv_bom" runat="server">
<LayoutTemplate><table class="layui-table"><tr><th>ID</th><th>产品</th><th>客户</th><th>设计</th><th>日期</th></tr><tr runat="server" id="itemPlaceholder" /></table></LayoutTemplate>
<ItemTemplate><tr><td><a href="bom_addedit.aspx?id=<%# Eval("id") %>" target="_blank"><%# Eval("id") %></a></td><td><%# Eval("productname") %></td><td><%# Eval("customername") %></td><td><%# Eval("designname") %></td><td><%# Eval("designdate", "{0:yyyy-MM-dd}") %></td></tr></ItemTemplate>
</asp:ListView>
<h3>最新报价</h3>
<asp:ListView ID="lv_quote" runat="server">
<LayoutTemplate><table class="layui-table"><tr><th>ID</th><th>报价</th><th>客户</th><th>销售</th><th>日期</th></tr><tr runat="server" id="itemPlaceholder" /></table></LayoutTemplate>
<ItemTemplate><tr><td><a href="quote_detail.aspx?id=<%# Eval("id") %>" target="_blank"><%# Eval("id") %></a></td><td><%# Eval("quotename") %></td><td><%# Eval("customername") %></td><td><%# Eval("sellname") %></td><td><%# Eval("quotedate", "{0:yyyy-MM-dd}") %></td></tr></ItemTemplate>
</asp:ListView>
</asp:Content>
