<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="Quote.Master" Inherits="ellera.ellera.goods_addedit" Title="BOM" ClientIDMode="Static" %>
<script runat="server">protected override void Render(HtmlTextWriter w) { if (Request["t"] != "getchild") base.Render(w); }</script>
<asp:Content ContentPlaceHolderID="body" runat="server">
<asp:Panel ID="pnl_rotate" runat="server" CssClass="layui-form">
<asp:TextBox ID="guid" runat="server" style="display:none" /><asp:TextBox ID="appuid" runat="server" style="display:none" />
<p>申请人 <asp:TextBox ID="appname" runat="server" ReadOnly="true" /> 部门 <asp:TextBox ID="appdept" runat="server" ReadOnly="true" /></p>
<p>产品编码 <asp:TextBox ID="productcode" runat="server" /> 产品名称 <asp:TextBox ID="productname" runat="server" /> 版本 <asp:TextBox ID="revision" runat="server" /></p>
<p>FM <asp:TextBox ID="fm" runat="server" /> 设计人 <asp:TextBox ID="designname" runat="server" /> 设计日期 <asp:TextBox ID="designdate" runat="server" /></p>
<p>分类 <asp:DropDownList ID="catid" runat="server" lay-ignore="" /> 客户编码 <asp:TextBox ID="customercode" runat="server" /> 客户名称 <asp:TextBox ID="customername" runat="server" /></p>
<p>规格 <asp:TextBox ID="spec" runat="server" TextMode="MultiLine" /> 备注 <asp:TextBox ID="note" runat="server" TextMode="MultiLine" /></p>
</asp:Panel>
<table class="layui-table" id="items"><thead><tr><th>物料编码</th><th>名称</th><th>规格</th><th>尺寸</th><th>重量</th><th>制造商</th><th>数量</th><th>单位</th><th>图号</th><th>备注</th><th><a href="javascript:addRow({})">+</a></th></tr></thead><tbody></tbody></table>
<asp:PlaceHolder ID="ph_add" runat="server" Visible="false"><button type="button" class="layui-btn" onclick="save('add')">保存</button></asp:PlaceHolder>
<asp:PlaceHolder ID="ph_edit" runat="server" Visible="false"><button type="button" class="layui-btn" onclick="save('edit')">保存</button></asp:PlaceHolder>
<asp:PlaceHolder ID="ph_restore" runat="server" Visible="false">
<a class="layui-btn pop" title="导入" href="import_bom.aspx?bid=<%= id %>">从Excel导入</a> <a class="layui-btn" href="NextStep.aspx?id=<%= id %>">提交审批</a> <a class="layui-btn" href="bom_list.aspx">返回</a></asp:PlaceHolder>
<script>
var F = ['mcode', 'mname', 'spec', 'size', 'kg', 'maker', 'num', 'unit', 'cadcode', 'note'];
function addRow(r) {
    var tr = $('<tr>');
    F.forEach(function (f) { $('<td>').append($('<input class="layui-input">').attr('data-f', f).val(r[f] == null ? '' : r[f])).appendTo(tr); });
    tr.append('<td><a href="javascript:;" onclick="$(this).closest(\'tr\').remove()">x</a></td>').appendTo('#items tbody');
}
function save(t) {
    var o = {}, rows = [];
    $('#pnl_rotate').find('input,select,textarea').each(function () { o[this.name] = $(this).val(); });
    if (t == 'edit') o.id = '<%= id %>';
    $('#items tbody tr').each(function () { var r = { bomid: '$$$' }; $(this).find('[data-f]').each(function () { r[$(this).data('f')] = this.value; }); rows.push(r); });
    $.post('ajax/Bom_New_Add_Handler.ashx?t=' + t, { obj1: JSON.stringify(o), obj2: JSON.stringify(rows), id: '<%= id %>' }, function (r) {
        if (r == '-9') layer.alert('产品编码和版本已存在');
        else if (/^\d+$/.test(r)) location = 'bom_addedit.aspx?id=' + r;
        else layer.alert(r);
    });
}
if ('<%= id %>' != '') $.getJSON('bom_addedit.aspx?t=getchild&id=<%= id %>', function (d) { d.forEach(addRow); });
</script>
</asp:Content>
