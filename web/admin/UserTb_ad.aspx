<%@ Page Language="C#" AutoEventWireup="true" Inherits="oa.admin.UserTb_ad" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>AD同步</title></head>
<body>
<form id="form1" runat="server">
<asp:Button ID="tb_user" runat="server" Text="同步" OnClick="tb_user_Click" />
<asp:Label ID="lbl_result" runat="server" />
</form>
</body>
</html>
