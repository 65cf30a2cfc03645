<%@ Page Title="Excel 导出" Language="C#" MasterPageFile="Basic.Master" AutoEventWireup="true" Inherits="quote.Admin.ExcelTemplate_Export" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<asp:Button ID="Button1" runat="server" Text="导出" OnClick="Button1_Click" CssClass="layui-btn" />
</asp:Content>
