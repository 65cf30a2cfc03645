<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="Quote.Master" Inherits="Quote.Quote._Param" Title="参数" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<div class="layui-tab"><ul class="layui-tab-title"><li class="<%= IsHover("unit") %>"><a href="Param.aspx?types=unit">单位</a></li><li class="<%= IsHover("shipmethod") %>"><a href="Param.aspx?types=shipmethod">运输方式</a></li><li><a href="Currency.aspx">币种</a></li></ul></div>
<asp:UpdatePanel ID="up1" runat="server"><ContentTemplate>
<p><asp:TextBox ID="txt_cat" runat="server" /><asp:RequiredFieldValidator ID="rf1" runat="server" ControlToValidate="txt_cat" ErrorMessage="必填" Display="Dynamic" />
<asp:Button ID="txt_add" runat="server" Text="添加" CssClass="layui-btn" OnClick="txt_add_Click" /></p>
<asp:GridView ID="GridView1" runat="server" DataSourceID="SqlDataSource1" AutoGenerateColumns="false" CssClass="layui-table">
<Columns><asp:BoundField DataField="paramname" HeaderText="名称" /><asp:BoundField DataField="orderid" HeaderText="排序" /></Columns>
</asp:GridView>
<asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:connectionString %>"
SelectCommand="SELECT id,paramname,orderid FROM purchase_param WHERE types=@types ORDER BY issystem DESC, orderid, id">
<SelectParameters><asp:QueryStringParameter Name="types" QueryStringField="types" DefaultValue="unit" /></SelectParameters>
</asp:SqlDataSource>
</ContentTemplate></asp:UpdatePanel>
</asp:Content>
