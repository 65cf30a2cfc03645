<%@ Page Language="C#" AutoEventWireup="true" Inherits="Helpdesk.Login" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>登录</title></head>
<body>
<form id="form1" runat="server">
<p>用户名 <asp:TextBox ID="txt_username" runat="server" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txt_username" Display="Dynamic" ErrorMessage="请输入用户名" /></p>
<p>密码 <asp:TextBox ID="txt_pwd" runat="server" TextMode="Password" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="txt_pwd" Display="Dynamic" ErrorMessage="请输入密码" /></p>
<asp:Button ID="Button1" runat="server" Text="登录" OnClick="Button1_Click" />
<p><a href="getpassword.aspx">忘记密码</a></p>
</form>
</body>
</html>
