<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="Quote.Master" Inherits="Quote.Quote.Currency" Title="币种" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<asp:UpdatePanel ID="up1" runat="server"><ContentTemplate>
<p>币种 <asp:TextBox ID="txt_cat" runat="server" /><asp:RequiredFieldValidator ID="rf1" runat="server" ControlToValidate="txt_cat" ErrorMessage="必填" Display="Dynamic" />
汇率 <asp:TextBox ID="txt_rate" runat="server" /><asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txt_rate" ErrorMessage="必填" Display="Dynamic" />
<asp:Button ID="txt_add" runat="server" Text="添加" CssClass="layui-btn" OnClick="txt_add_Click" /></p>
<asp:GridView ID="GridView1" runat="server" DataSourceID="SqlDataSource1" AutoGenerateColumns="false" CssClass="layui-table">
<Columns><asp:BoundField DataField="paramname" HeaderText="币种" /><asp:BoundField DataField="rate" HeaderText="汇率" /></Columns>
</asp:GridView>
<asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:connectionString %>"
SelectCommand="SELECT id,paramname,rate FROM purchase_param WHERE types='currency' ORDER BY issystem DESC, orderid, id" />
</ContentTemplate></asp:UpdatePanel>
</asp:Content>
