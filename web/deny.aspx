<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>无权访问</title></head>
<body><p>您没有权限访问该页面。</p><p><a href="quote/">返回</a></p></body>
</html>
