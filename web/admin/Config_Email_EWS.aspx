<%@ Page Title="Exchange 邮件设置" Language="C#" MasterPageFile="Admin.Master" AutoEventWireup="true" Inherits="Branorex.Admin.Config_Email_EWS" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<table class="layui-table">
<tr><td>发送邮件通知</td><td><input type="checkbox" id="cb_issendmail" runat="server" /></td></tr>
<tr><td>用户名</td><td><asp:TextBox ID="txt_ews_username" runat="server" /></td></tr>
<tr><td>密码</td><td><asp:TextBox ID="txt_ews_password" runat="server" TextMode="Password" /> 不修改请留空</td></tr>
<tr><td>域</td><td><asp:TextBox ID="txt_ews_domain" runat="server" /></td></tr>
<tr><td>发件邮箱</td><td><asp:TextBox ID="txt_ews_mail" runat="server" /></td></tr>
<tr><td>会议组织者</td><td><asp:TextBox ID="txt_organizer" runat="server" /></td></tr>
<tr><td>Exchange 版本</td><td><asp:DropDownList ID="ddl_ews_exchangeversion" runat="server">
<asp:ListItem>Exchange2007_SP1</asp:ListItem><asp:ListItem>Exchange2010</asp:ListItem><asp:ListItem>Exchange2010_SP1</asp:ListItem><asp:ListItem>Exchange2010_SP2</asp:ListItem><asp:ListItem>Exchange2013</asp:ListItem>
</asp:DropDownList></td></tr>
<tr><td>EWS 地址</td><td><asp:TextBox ID="txt_ews_exchangewebservice" runat="server" Width="400" /></td></tr>
<tr><td>测试邮箱</td><td><asp:TextBox ID="txt_text" runat="server" /> <asp:Button ID="btn_test" runat="server" Text="发送测试邮件" OnClick="btn_test_Click" CssClass="layui-btn" /></td></tr>
</table>
<asp:Button ID="Button1" runat="server" Text="保存" OnClick="Button1_Click" CssClass="layui-btn" />
<asp:LinkButton ID="lb_switch" runat="server" OnClick="lb_switch_Click">改用 SMTP</asp:LinkButton>
</asp:Content>
