<%@ Page Language="C#" AutoEventWireup="true" Inherits="ellera.ellera.cale.cal_rate" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>费率计算</title><link rel="stylesheet" href="../../lib/layui/css/layui.css" /></head>
<body>
<form id="form1" runat="server">
<p>金额 <input id="a" oninput="c()" /> 费率% <input id="r" oninput="c()" /> 费用 <span id="f"></span> 合计 <span id="s"></span></p>
</form>
<script>
function c() { var a = parseFloat(document.getElementById('a').value) || 0, f = a * (parseFloat(document.getElementById('r').value) || 0) / 100; document.getElementById('f').innerText = f.toFixed(2); document.getElementById('s').innerText = (a + f).toFixed(2); }
</script>
</body>
</html>
