<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="basic.Master" Inherits="helpdesk.helpdesk.Import_Data" Title="导入数据" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<h3><asp:Label ID="lbl_title" runat="server" /></h3>
<asp:HiddenField ID="hf_tablename" runat="server" />
<p><a href="<%= templte %>">下载模板</a></p>
<p><asp:FileUpload ID="FileUpload1" runat="server" /></p>
<p><asp:CheckBox ID="cb_del" runat="server" Text="导入前删除原数据" /></p>
<asp:Button ID="Button1" runat="server" Text="导入" OnClick="Button1_Click" CssClass="layui-btn" />
<asp:Button ID="Button2" runat="server" Text="关闭" OnClientClick="parent.layer.closeAll();return false;" CssClass="layui-btn layui-btn-primary" />
</asp:Content>
