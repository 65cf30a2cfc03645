<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="Quote.Master" Inherits="Quote.Quote.Quote_List" Title="报价" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<p>ID <asp:TextBox ID="txt_id" runat="server" /> 报价单号 <asp:TextBox ID="txt_quotecode" runat="server" /> 产品 <asp:TextBox ID="txt_productname" runat="server" />
客户 <asp:TextBox ID="txt_customername" runat="server" /> 销售 <asp:TextBox ID="txt_sellname" runat="server" />
<asp:DropDownList ID="ddl_status" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddl_status_SelectedIndexChanged">
<asp:ListItem Value="">全部状态</asp:ListItem><asp:ListItem Value="-9">草稿</asp:ListItem><asp:ListItem Value="0">审批中</asp:ListItem><asp:ListItem Value="1">审批通过</asp:ListItem><asp:ListItem Value="-1">审批拒绝</asp:ListItem>
</asp:DropDownList>
<asp:Button ID="lb_search" runat="server" Text="搜索" CssClass="layui-btn" OnClick="lb_search_Click" />
<a class="layui-btn" href="quote_add.aspx">新建报价</a>
<a class="layui-btn layui-btn-danger" href="javascript:;" onclick="if($('#hf_ids').val()&&confirm('删除?'))$.get('quote_list.aspx',{t:'del',ids:$('#hf_ids').val()},function(){location.reload();})">删除</a>
<input type="hidden" id="hf_ids" name="hf_ids" /></p>
<asp:ListView ID="lv_lists" runat="server" OnPagePropertiesChanging="lv_lists_PagePropertiesChanging" OnItemCommand="lv_lists_ItemCommand">
<LayoutTemplate><table class="layui-table"><tr><th><input type="checkbox" class="chkall" /></th><th>ID</th><th>报价单号</th><th>名称</th><th>版本</th><th>产品</th><th>客户</th><th>销售</th><th>日期</th><th>数量</th><th>价格</th><th>状态</th><th></th></tr>
<tr id="itemPlaceholder" runat="server" /></table></LayoutTemplate>
<ItemTemplate><tr><td><input type="checkbox" class="chk" value="<%# Eval("id") %>" /></td><td><%# Eval("id") %></td>
<td><a href="quote_edit.aspx?id=<%# Eval("id") %>"><%# Eval("quotecode") %></a></td><td><%# Eval("quotename") %></td><td><%# Eval("revision") %></td>
<td><%# Eval("productcode") %> <%# Eval("productname") %></td><td><%# Eval("customername") %></td><td><%# Eval("sellname") %></td>
<td><%# Eval("quotedate","{0:yyyy-MM-dd}") %></td><td><%# Eval("quantity") %> <%# Eval("piece") %></td><td><%# Eval("price") %></td>
<td><%# GetStat(Eval("isdraft"),Eval("auditstatus"),Eval("audit1status"),Eval("audit2status")) %></td>
<td><a href="quote_detail.aspx?id=<%# Eval("id") %>">详情</a> <a href="quote_print.aspx?quoteid=<%# Eval("id") %>" target="_blank">打印</a>
<a class="pop" href="quote_history.aspx?id=<%# Eval("id") %>">历史</a> <a class="pop" href="quote_fz.aspx?quoteid=<%# Eval("id") %>">修订</a>
<a href="NextStep.aspx?t=quote&id=<%# Eval("id") %>">提交审批</a></td></tr></ItemTemplate>
<EmptyDataTemplate><p>没有数据</p></EmptyDataTemplate>
</asp:ListView>
<asp:DataPager ID="DataPager1" runat="server" PagedControlID="lv_lists" PageSize="20"><Fields><asp:NumericPagerField /></Fields></asp:DataPager>
</asp:Content>
