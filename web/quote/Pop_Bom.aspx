<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="basic.Master" Inherits="ellera.ellera.Pop_Bom" Title="选择BOM" %>
<script runat="server">protected override void Render(HtmlTextWriter w) { if (Request["t"] != "get") base.Render(w); }</script>
<asp:Content ContentPlaceHolderID="body" runat="server">
<p><asp:TextBox ID="txt_key" runat="server" ClientIDMode="Static" /> <button type="button" class="layui-btn" onclick="tb.reload({ where: { key: $('#txt_key').val() }, page: { curr: 1 } })">查询</button></p>
<table id="tb" lay-filter="tb"></table>
<script>
var tb;
layui.use('table', function () {
    var table = layui.table;
    tb = table.render({ elem: '#tb', url: 'Pop_Bom.aspx?t=get', page: true, limit: 20, autoSort: false,
        cols: [[{ field: 'id', title: 'ID', sort: true }, { field: 'code', title: '产品编码' }, { field: 'name', title: '产品名称' }, { field: 'revision', title: '版本' }, { field: 'customername', title: '客户' }]] });
    table.on('sort(tb)', function (o) { tb.reload({ initSort: o, where: { field: o.field, order: o.type } }); });
    table.on('rowDouble(tb)', function (o) { parent.$('[id$=bomid]').val(o.data.id); parent.layer.closeAll(); });
});
</script>
</asp:Content>
