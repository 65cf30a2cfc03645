<%@ Page Title="Excel 导入" Language="C#" MasterPageFile="Basic.Master" AutoEventWireup="true" Inherits="quote.Admin.ExcelImport" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<p><asp:Label ID="lbl_exceltemplate" runat="server" /></p>
<p><asp:FileUpload ID="FileUpload1" runat="server" /></p>
<p><label><input type="checkbox" id="cb_del" runat="server" /> 导入前清空原数据</label></p>
<asp:Button ID="Button1" runat="server" Text="导入" OnClick="Button1_Click" CssClass="layui-btn" />
</asp:Content>
