<%@ Page Language="C#" AutoEventWireup="true" Inherits="Worklog.getpassword" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>找回密码</title></head>
<body>
<form id="form1" runat="server">
<p>请输入账户的邮箱，系统会把修改密码的链接发到该邮箱。</p>
<asp:TextBox ID="myemail" runat="server" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="myemail" Display="Dynamic" ErrorMessage="请输入邮箱" />
<asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="myemail" Display="Dynamic" ValidationExpression="\s*[\w.%+-]+@[\w-]+(\.[\w-]+)+\s*" ErrorMessage="邮箱格式不正确" />
<asp:Button ID="btn_getpassword" runat="server" Text="发送" OnClick="btn_getpassword_Click" />
<p><a href="login.aspx">返回登录</a></p>
</form>
</body>
</html>
