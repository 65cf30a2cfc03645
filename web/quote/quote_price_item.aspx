<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="basic.Master" Inherits="quote.quote.quote_price_item" Title="子件价格" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<p>该客户上次报价 <span id="last"></span> <a id="his" href="#">历史报价</a></p>
<script>
$(function () {
    var q = new URLSearchParams(location.search), d = { code: q.get('code') || '', id: q.get('id') || '0', customercode: q.get('customercode') || '' };
    $('#his').attr('href', 'lastest_quote_his.aspx?' + $.param({ code: d.code, id: d.id }));
    $.get('ajax/lastest_price.aspx', d, function (r) { $('#last').text(r); });
});
</script>
</asp:Content>
