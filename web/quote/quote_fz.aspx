<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="basic.Master" Inherits="quote.quote.quote_fz" Title="新版本" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<p>新版本 <input id="revision" value="<%= _revision %>" /> <input type="button" class="layui-btn" value="复制为新版本" onclick="fz()" /></p>
<script>
function fz() {
    $.get('ajax/quote_fz.aspx', { quoteid: new URLSearchParams(location.search).get('quoteid'), revision: $('#revision').val() }, function (r) {
        if (r == '-1') alert('该版本已经存在'); else top.location = 'quote_edit.aspx?id=' + r;
    });
}
</script>
</asp:Content>
