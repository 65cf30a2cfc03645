<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dotnet.Admin.Upload2" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>裁剪图片</title></head>
<body>
<link rel="stylesheet" href="../lib/layui/css/layui.css" />
<script src="../lib/jquery.min.js"></script>
<form id="cropForm" runat="server">
<div style="width:<%= flashwidth %>px;height:<%= flashheight %>px;overflow:hidden"><img id="img_crop" src="<%: orginFile %>" alt="" style="max-width:100%" /></div>
<button type="button" class="layui-btn" onclick="if (parent.ResetImg) parent.ResetImg($('#img_crop').attr('src'), $('#img_crop').attr('src')); if (parent.layer) parent.layer.closeAll();">使用此图片</button>
</form>
</body>
</html>
