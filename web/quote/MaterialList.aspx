<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="Quote.Master" Inherits="Quote.Quote.Material_Lists" Title="物料" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<p><asp:TextBox ID="txt_key" runat="server" placeholder="名称/编码/规格/供应商/制造商" />
<asp:Button ID="lb_search" runat="server" Text="搜索" CssClass="layui-btn" OnClick="lb_search_Click" />
<input type="button" class="layui-btn layui-btn-danger" value="删除" onclick="if($('#hf_ids').val()&&confirm('确定删除?'))$.get('MaterialList.aspx',{t:'del',ids:$('#hf_ids').val()},function(){location.reload();})" />
<a class="layui-btn pop" href="ImportData.aspx?types=productlist" title="导入物料">导入物料</a> <a class="layui-btn pop" href="ImportData.aspx?types=price" title="导入价格">导入价格</a>
<a class="layui-btn pop" href="export_data.aspx?types=productlist" title="导出物料">导出物料</a> <a class="layui-btn pop" href="export_data.aspx?types=cat" title="导出分类">导出分类</a> <a class="layui-btn pop" href="export_data.aspx?types=price" title="导出价格">导出价格</a>
<input type="hidden" id="hf_ids" name="hf_ids" /></p>
<asp:ListView ID="lv_lists" runat="server" OnPagePropertiesChanging="lv_lists_PagePropertiesChanging">
<LayoutTemplate><table class="layui-table"><tr><th><input type="checkbox" class="chkall" /></th><th>编码</th><th>名称</th><th>规格</th><th>尺寸</th><th>重量</th><th>单位</th><th>价格</th><th>币种</th><th>交期</th><th>供应商</th><th>制造商</th><th>库存</th></tr><tr runat="server" id="itemPlaceholder" /></table></LayoutTemplate>
<ItemTemplate><tr><td><input type="checkbox" class="chk" value="<%# Eval("id") %>" /></td><td><%# Eval("code") %></td><td><%# Eval("name") %></td><td><%# Eval("spec") %></td><td><%# Eval("size") %></td><td><%# Eval("kg") %></td><td><%# Eval("unit") %></td><td><a class="pop" href="material_price.aspx?id=<%# Eval("id") %>" title="价格"><%# Eval("price") %></a></td><td><%# Eval("currency") %></td><td><%# Eval("leadtime") %></td><td><%# Eval("supplyname") %></td><td><%# Eval("maker") %></td><td><%# Eval("currentInStore") %></td></tr></ItemTemplate>
</asp:ListView>
<asp:DataPager ID="DataPager1" runat="server" PagedControlID="lv_lists" PageSize="20"><Fields><asp:NumericPagerField /></Fields></asp:DataPager>
</asp:Content>
