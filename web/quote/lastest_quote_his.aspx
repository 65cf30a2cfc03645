<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="basic.Master" Inherits="ellera.ellera.lastest_quote_his" Title="历史报价" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<asp:GridView ID="gv" runat="server" AutoGenerateColumns="false" CssClass="layui-table" EmptyDataText="没有历史报价">
<Columns><asp:BoundField DataField="supplyname" HeaderText="供应商" /><asp:BoundField DataField="Price" HeaderText="价格" /><asp:BoundField DataField="Currency" HeaderText="货币" />
<asp:BoundField DataField="quantity" HeaderText="数量" /><asp:BoundField DataField="customername" HeaderText="客户" /><asp:BoundField DataField="productname" HeaderText="产品" />
<asp:BoundField DataField="QuoteDate" HeaderText="日期" DataFormatString="{0:yyyy-MM-dd}" /></Columns>
</asp:GridView>
</asp:Content>
