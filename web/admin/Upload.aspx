<%@ Page Language="C#" AutoEventWireup="true" Inherits="Dotnet.Admin.Upload" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>上传图片</title></head>
<body>
<link rel="stylesheet" href="../lib/layui/css/layui.css" />
<script src="../lib/jquery.min.js"></script>
<script src="../lib/layui/layui.js"></script>
<form id="form1" runat="server">
<button type="button" class="layui-btn" id="btn_upload">选择图片</button>
</form>
<script>
layui.use('upload', function () {
    layui.upload.render({ elem: '#btn_upload', url: '../quote/ajax/_uploadFileToDisk.ashx', accept: 'images',
        done: function (r) { location.href = 'Upload2.aspx?orginFile=' + encodeURIComponent(r.id); } });
});
</script>
</body>
</html>
