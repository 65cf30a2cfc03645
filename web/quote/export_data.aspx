<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="basic.Master" Inherits="helpdesk.helpdesk.Export_Data" Title="导出数据" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<h3><asp:Label ID="lbl_title" runat="server" /></h3>
<asp:HiddenField ID="hf_sql" runat="server" />
<asp:Button ID="Button1" runat="server" Text="导出" OnClick="Button1_Click" CssClass="layui-btn" />
<asp:Button ID="Button2" runat="server" Text="关闭" OnClientClick="parent.layer.closeAll();return false;" CssClass="layui-btn layui-btn-primary" />
</asp:Content>
