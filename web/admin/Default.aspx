<%@ Page Title="系统管理" Language="C#" MasterPageFile="Admin.Master" AutoEventWireup="true" Inherits="ServiceDesk.Admin._Default" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<table class="layui-table">
<tr><td>版本</td><td><asp:Label ID="lt_copyright" runat="server" /></td></tr>
<tr><td>路径</td><td><asp:Label ID="lb_path" runat="server" /></td></tr>
<tr><td>公司名称</td><td><asp:TextBox ID="txt_companyname" runat="server" /> <asp:Button ID="btn_companyname" runat="server" Text="保存" OnClick="btn_companyname_Click" CssClass="layui-btn" /></td></tr>
</table>
</asp:Content>
