<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="Quote.Master" Inherits="Quote.Quote.Default" Title="首页" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<p>欢迎, <%= username %><asp:Literal ID="lt_name" runat="server" /></p>
<asp:PlaceHolder ID="ph_admin" runat="server" Visible="false"><p><a href="../admin/Default.aspx">系统管理</a></p></asp:PlaceHolder>
<iframe src="Home.aspx" style="width:100%;height:800px;border:0"></iframe>
</asp:Content>
