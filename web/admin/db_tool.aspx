<%@ Page Title="数据库工具" Language="C#" MasterPageFile="Admin.Master" AutoEventWireup="true" Inherits="Helpdesk.Admin.DB_Tool" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<p><asp:Button ID="btn_clear" runat="server" Text="清空临时文件夹" OnClick="btn_clear_ext_Click" CssClass="layui-btn" /></p>
<p><asp:Button ID="btn_back" runat="server" Text="备份数据库" OnClick="btn_back_ext_Click" CssClass="layui-btn" /></p>
<p><asp:Button ID="btn_del" runat="server" Text="清空业务数据" OnClick="btn_del_ext_Click" CssClass="layui-btn layui-btn-danger" OnClientClick="return confirm('清空 keep_db.txt 以外的所有表?')" /></p>
<p><asp:Button ID="btn_install" runat="server" Text="安装数据库" OnClick="btn_install_ext_Click" CssClass="layui-btn layui-btn-danger" OnClientClick="return confirm('在空数据库中执行 App_Data 下的脚本?')" /></p>
</asp:Content>
