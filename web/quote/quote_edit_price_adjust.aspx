<%@ Page Language="C#" AutoEventWireup="true" Inherits="ellera.ellera.quote_edit_price_adjust" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>调整价格</title>
<link rel="stylesheet" href="../lib/layui/css/layui.css" /><script src="../lib/jquery.min.js"></script></head>
<body>
<form id="form1" runat="server">
<table class="layui-table" id="tbl"><tr><th>编码</th><th>名称</th><th>货币</th><th>汇率</th><th>数量</th><th>价格</th><th>金额</th></tr>
<asp:Repeater ID="rpt_items" runat="server" DataSourceID="sds"><ItemTemplate>
<tr data-id="<%# Eval("id") %>" data-rate="<%# Eval("rate") %>"><td><%# Eval("itemcode") %></td><td><%# Eval("itemname") %></td><td><%# Eval("currency") %></td><td><%# Eval("rate") %></td>
<td><input class="q" value="<%# Eval("num") %>" /></td><td><input class="p" value="<%# Eval("price") %>" /></td><td class="s"></td></tr>
</ItemTemplate></asp:Repeater></table>
<asp:SqlDataSource ID="sds" runat="server" ConnectionString="<%$ ConnectionStrings:connectionString %>"
 SelectCommand="select A.*, B.rate from purchase_quote_items A left join purchase_param B on A.currency=B.paramname and B.types='currency' where A.quoteid=@id order by A.id">
<SelectParameters><asp:QueryStringParameter Name="id" QueryStringField="id" Type="Int32" /></SelectParameters></asp:SqlDataSource>
<p>物料费 <span id="m"></span> 价格 <span id="t"></span> <input type="button" class="layui-btn" value="保存" onclick="save()" /></p>
</form>
<script>
function calc() {
    var m = 0;
    $('#tbl tr[data-id]').each(function () { var s = $(this).find('.q').val() * $(this).find('.p').val() * ($(this).data('rate') || 0); $(this).find('.s').text(s.toFixed(2)); m += s; });
    var b = m + _workhour * _workprice;
    $('#m').text(m.toFixed(2)); $('#t').text((b * (100 + _mgrrate + _profitrate + _adjustrate) / 100 + _toolingcost).toFixed(2));
}
function save() {
    var i = '', p = '', q = '';
    $('#tbl tr[data-id]').each(function () { i += $(this).data('id') + '$'; p += $(this).find('.p').val() + '$'; q += $(this).find('.q').val() + '$'; });
    $.post('quote_edit_price_adjust.aspx?t=save', { quoteid: new URLSearchParams(location.search).get('id'), id: i, price: p, quantity: q }, function () { alert('保存成功'); });
}
$(calc); $(document).on('input', '#tbl input', calc);
</script>
</body>
</html>
