<%@ Page Language="C#" AutoEventWireup="true" Inherits="helpdesk.Admin.UserImportsFromAD" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>从AD导入用户</title></head>
<body>
<form id="form1" runat="server">
<p>按 App_Data/ad.xml 中的每个路径从目录导入用户。</p>
<asp:Button ID="btn_import" runat="server" Text="导入" OnClick="btn_imports_Click" />
</form>
</body>
</html>
