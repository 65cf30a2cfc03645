<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="basic.Master" Inherits="quote.quote.select_Product" Title="选择产品" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<p><asp:TextBox ID="txt_key" runat="server" placeholder="产品编码/名称" /> <input type="button" class="layui-btn" value="搜索" onclick="load()" /></p>
<table class="layui-table"><thead><tr><th>BOM ID</th><th>产品编码</th><th>产品名称</th><th>版本</th><th>客户</th></tr></thead><tbody id="rows"></tbody></table>
<script>
function load() {
    $.getJSON('Pop_Bom.aspx', { t: 'get', page: 1, limit: 50, key: $('#<%= txt_key.ClientID %>').val() }, function (r) {
        $('#rows').html($.map(r.data, function (b) { return '<tr data-id="' + b.id + '"><td>' + b.id + '</td><td>' + b.code + '</td><td>' + b.name + '</td><td>' + b.revision + '</td><td>' + b.customername + '</td></tr>'; }).join(''));
    });
}
$(document).on('click', '#rows tr', function () { parent.$('#bomid').val($(this).data('id')); parent.layer.closeAll(); });
$(load);
</script>
</asp:Content>
