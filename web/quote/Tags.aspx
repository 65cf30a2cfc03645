<%@ Page Language="C#" AutoEventWireup="true" Inherits="Quote.Quote.Tags" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>标签</title>
<link rel="stylesheet" href="../lib/layui/css/layui.css" />
<script src="../lib/jquery.min.js"></script><script src="../lib/layui/layui.js"></script><script src="../js/site.js"></script></head>
<body>
<form id="form1" runat="server">
<p>标签 <asp:TextBox ID="txt_tagname" runat="server" /> 颜色 <input type="text" id="color" runat="server" value="#1E9FFF" />
<asp:Button ID="btn_add" runat="server" Text="添加" CssClass="layui-btn" OnClick="btn_add_Click" /></p>
<asp:Repeater ID="rpt_tags" runat="server"><ItemTemplate><span class="layui-badge" data-color="<%# Eval("color") %>"><%# Eval("tagname") %> <a href="javascript:;" onclick="var e=this;$.get(location.href,{theid:<%# Eval("id") %>},function(){$(e).parent().remove();})">×</a></span> </ItemTemplate></asp:Repeater>
</form>
</body>
</html>
