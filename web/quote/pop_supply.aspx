<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="basic.Master" Inherits="ellera.ellera.pop_supply" Title="选择供应商" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<p><asp:TextBox ID="txt_key" runat="server" placeholder="供应商编码/名称" onkeyup="show()" /></p>
<table class="layui-table"><thead><tr><th>编码</th><th>名称</th><th>联系人</th><th>手机</th><th>等级</th><th>标签</th></tr></thead><tbody id="rows"></tbody></table>
<script>
function show() {
    var k = $('#<%= txt_key.ClientID %>').val().toLowerCase(), h = '';
    $.each(_Data, function (i, r) {
        if (k && (r.supplycode + ' ' + r.supplyname).toLowerCase().indexOf(k) < 0) return;
        h += '<tr data-i="' + i + '"><td>' + r.supplycode + '</td><td>' + r.supplyname + '</td><td>' + (r.contactname || '') + '</td><td>' + (r.mobile || '') + '</td><td>' + (r.levels || '') + '</td><td>' + (r.tags || '') + '</td></tr>';
    });
    $('#rows').html(h);
}
$(document).on('click', '#rows tr', function () {
    var r = _Data[$(this).data('i')];
    parent.$('#supplycode').val(r.supplycode); parent.$('#supplyname').val(r.supplyname); parent.layer.closeAll();
});
$(show);
</script>
</asp:Content>
