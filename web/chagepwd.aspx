<%@ Page Language="C#" AutoEventWireup="true" Inherits="Worklog.chagepwd" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>修改密码</title></head>
<body>
<form id="form1" runat="server">
新密码 <asp:TextBox ID="pwd" runat="server" TextMode="Password" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="pwd" Display="Dynamic" ErrorMessage="请输入新密码" />
<asp:Button ID="btn_submit" runat="server" Text="修改密码" OnClick="btn_submit_Click" />
<p><a href="login.aspx">返回登录</a></p>
</form>
</body>
</html>
