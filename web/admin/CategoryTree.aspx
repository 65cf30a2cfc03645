<%@ Page Title="分类" Language="C#" MasterPageFile="Admin.Master" AutoEventWireup="true" Inherits="video.admin.CategoryTree" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<asp:HiddenField ID="hf_types" runat="server" />
<p>显示 <select id="showkey" onchange="GetTree(treeid)"><option value="">名称</option><option value="catcode">编码</option><option value="roles">角色</option><option value="all">全部</option></select>
<a class="layui-btn layui-btn-sm" href="javascript:act('add')">新建子类</a> <a class="layui-btn layui-btn-sm" href="javascript:act('edit')">编辑</a>
<a class="layui-btn layui-btn-sm" href="javascript:act('move')">移动</a> <a class="layui-btn layui-btn-sm" href="javascript:act('order')">排序</a>
<a class="layui-btn layui-btn-sm layui-btn-danger" href="javascript:act('del')">删除</a> 当前: <span id="cur">根目录</span></p>
<div id="tree"></div>
<script>
var treeid = 0, types = $('#<%= hf_types.ClientID %>').val();
function html(nodes) {
    var s = '<ul style="padding-left:20px">';
    $.each(nodes || [], function (i, n) {
        var id = parseInt(n.href.substring(1));
        s += '<li><a href="javascript:;" data-id="' + id + '"' + (id == treeid ? ' style="font-weight:bold"' : '') + '>' + $('<i>').text(n.text).html() + '</a>' + html(n.nodes) + '</li>';
    });
    return s + '</ul>';
}
function GetTree(id) {
    treeid = id < 0 ? 0 : id;
    if (!treeid) $('#cur').text('根目录');
    $.getJSON('Category_Data.aspx', { types: types, showkey: $('#showkey').val() }, function (d) { $('#tree').html(html(d)); });
}
function act(a) {
    var url = a == 'order' ? 'folder_op_order.aspx?treeid=' + treeid + '&types=' + encodeURIComponent(types)
        : 'CategotyTree_action.aspx?action=' + a + '&treeid=' + treeid + '&types=' + encodeURIComponent(types);
    layer.open({ type: 2, title: $('#cur').text(), area: ['600px', '80%'], content: url });
}
$(document).on('click', '#tree a', function () { GetTree($(this).data('id')); $('#cur').text($(this).text()); });
$(function () { GetTree(0); });
</script>
</asp:Content>
