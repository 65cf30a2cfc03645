<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="basic.Master" Inherits="ellera.ellera.pop_customer" Title="选择客户" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<p><asp:TextBox ID="txt_key" runat="server" placeholder="客户编码/名称" onkeyup="show()" /></p>
<table class="layui-table"><thead><tr><th>编码</th><th>名称</th><th>城市</th><th>联系人</th></tr></thead><tbody id="rows"></tbody></table>
<script>
function show() {
    var k = $('#<%= txt_key.ClientID %>').val().toLowerCase(), h = '';
    $.each(_Data, function (i, r) {
        if (k && (r.customercode + ' ' + r.name).toLowerCase().indexOf(k) < 0) return;
        h += '<tr data-i="' + i + '"><td>' + r.customercode + '</td><td>' + r.name + '</td><td>' + (r.city || '') + '</td><td>' + (r.contactname || '') + '</td></tr>';
    });
    $('#rows').html(h);
}
$(document).on('click', '#rows tr', function () {
    var r = _Data[$(this).data('i')];
    parent.$('#customercode').val(r.customercode); parent.$('#customername').val(r.name); parent.layer.closeAll();
});
$(show);
</script>
</asp:Content>
