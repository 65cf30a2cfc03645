<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="Quote.Master" Inherits="Quote.Quote.Bom_List" Title="BOM" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<p>ID <asp:TextBox ID="txt_id" runat="server" /> 产品编码 <asp:TextBox ID="txt_productcode" runat="server" /> 产品名称 <asp:TextBox ID="txt_productname" runat="server" />
客户 <asp:TextBox ID="txt_customername" runat="server" /> 设计人 <asp:TextBox ID="txt_designname" runat="server" />
<asp:DropDownList ID="ddl_status" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddl_status_SelectedIndexChanged" lay-ignore="">
<asp:ListItem Value="">全部</asp:ListItem><asp:ListItem Value="-9">草稿</asp:ListItem><asp:ListItem Value="0">审批中</asp:ListItem><asp:ListItem Value="1">审批通过</asp:ListItem><asp:ListItem Value="-1">审批拒绝</asp:ListItem>
</asp:DropDownList>
<asp:Button ID="lb_search" runat="server" Text="查询" CssClass="layui-btn" OnClick="lb_search_Click" />
<a class="layui-btn" href="bom_addedit.aspx">新增</a> <a class="layui-btn layui-btn-danger" href="javascript:del()">删除</a></p>
<input type="hidden" id="hf_ids" name="hf_ids" />
<asp:ListView ID="lv_lists" runat="server" OnPagePropertiesChanging="lv_lists_PagePropertiesChanging" OnItemCommand="lv_lists_ItemCommand">
<LayoutTemplate><table class="layui-table"><tr><th><input type="checkbox" class="chkall" /></th><th>ID</th><th>产品编码</th><th>产品名称</th><th>版本</th><th>客户</th><th>设计人</th><th>设计日期</th><th>状态</th><th></th></tr>
<tr id="itemPlaceholder" runat="server" /></table></LayoutTemplate>
<ItemTemplate><tr><td><input type="checkbox" class="chk" value="<%# Eval("id") %>" /></td><td><%# Eval("id") %></td><td><%# Eval("productcode") %></td><td><%# Eval("productname") %></td><td><%# Eval("revision") %></td>
<td><%# Eval("customername") %></td><td><%# Eval("designname") %></td><td><%# Eval("designdate", "{0:yyyy-MM-dd}") %></td>
<td><%# GetStat(Eval("isdraft"), Eval("auditstatus"), Eval("audit1status"), Eval("audit2status")) %></td>
<td><a href="bom_addedit.aspx?id=<%# Eval("id") %>">编辑</a> <a href="NextStep.aspx?id=<%# Eval("id") %>">提交</a> <a href="javascript:fz(<%# Eval("id") %>)">新版本</a> <a class="pop" title="报价" href="bom_quote_history.aspx?id=<%# Eval("id") %>">报价</a></td></tr></ItemTemplate>
<EmptyDataTemplate>无数据</EmptyDataTemplate>
</asp:ListView>
<asp:DataPager ID="DataPager1" runat="server" PagedControlID="lv_lists" PageSize="20"><Fields><asp:NumericPagerField /></Fields></asp:DataPager>
<script>
function del() { var ids = $('#hf_ids').val(); if (ids && confirm('确定删除?')) $.get('bom_list.aspx', { t: 'del', ids: ids }, function () { location.reload(); }); }
function fz(id) { layer.prompt({ title: '新版本号' }, function (v) { $.get('ajax/bom_fz.aspx', { bomid: id, revision: v }, function (r) { if (r == '-1') layer.alert('该版本已存在'); else location = 'bom_addedit.aspx?id=' + r; }); }); }
</script>
</asp:Content>
