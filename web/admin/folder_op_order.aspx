<%@ Page Title="排序" Language="C#" MasterPageFile="Basic.Master" AutoEventWireup="true" Inherits="edoc.admin.folder_op_order" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<asp:ListView ID="ListView1" runat="server">
<LayoutTemplate><ul id="order"><li id="itemPlaceholder" runat="server" /></ul></LayoutTemplate>
<ItemTemplate><li data-id="<%# Eval("id") %>"><a href="javascript:;" class="up">↑</a> <a href="javascript:;" class="down">↓</a> <%# Eval("catname") %></li></ItemTemplate>
</asp:ListView>
<a class="layui-btn" href="javascript:save()">保存排序</a>
<script>
$(document).on('click', '#order .up', function () { var li = $(this).parent(); li.insertBefore(li.prev()); })
    .on('click', '#order .down', function () { var li = $(this).parent(); li.insertAfter(li.next()); });
function save() {
    var uids = $('#order li').map(function () { return $(this).data('id'); }).get().join(',');
    $.post('folder_op_order.aspx?action=order&types=<%= HttpUtility.UrlEncode(types) %>', { uids: uids }, function () { parent.GetTree(<%= treeid %>); parent.layer.closeAll(); });
}
</script>
</asp:Content>
