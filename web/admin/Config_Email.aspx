<%@ Page Title="邮件设置" Language="C#" MasterPageFile="Admin.Master" AutoEventWireup="true" Inherits="Helpdesk.Admin.Config_Email" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<table class="layui-table">
<tr><td>发送邮件通知</td><td><input type="checkbox" id="cb_issendmail" runat="server" /></td></tr>
<tr><td>SMTP 用户名</td><td><asp:TextBox ID="txt_username" runat="server" /></td></tr>
<tr><td>密码</td><td><asp:TextBox ID="txt_pwd" runat="server" /></td></tr>
<tr><td>SMTP 服务器</td><td><asp:TextBox ID="txt_smtp" runat="server" /></td></tr>
<tr><td>发件邮箱</td><td><asp:TextBox ID="txt_mail" runat="server" /></td></tr>
<tr><td>发件人名称</td><td><asp:TextBox ID="txt_friendlyname" runat="server" /></td></tr>
<tr><td>端口</td><td><asp:TextBox ID="txt_port" runat="server" /></td></tr>
<tr><td>SSL</td><td><input type="checkbox" id="cb_isssl" runat="server" /></td></tr>
<tr><td>会议组织者</td><td><asp:TextBox ID="txt_organizer" runat="server" /></td></tr>
<tr><td>测试邮箱</td><td><asp:TextBox ID="txt_testemail" runat="server" /> <asp:Button ID="test" runat="server" Text="发送测试邮件" OnClick="test_Click" CssClass="layui-btn" /></td></tr>
</table>
<asp:Button ID="save" runat="server" Text="保存" OnClick="save_Click" CssClass="layui-btn" />
<asp:LinkButton ID="lb_switch" runat="server" OnClick="lb_switch_Click">改用 Exchange (EWS)</asp:LinkButton>
</asp:Content>
