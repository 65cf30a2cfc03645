<%@ Page Title="部门" Language="C#" MasterPageFile="Admin.Master" AutoEventWireup="true" Inherits="ServiceDesk.Admin.UserDept" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<asp:UpdatePanel ID="pnl1" runat="server"><ContentTemplate>
部门 <asp:TextBox ID="txt_catname" runat="server" /><asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txt_catname" Display="Dynamic" ErrorMessage="请输入部门" ValidationGroup="add" />
排序 <asp:TextBox ID="txt_orderid" runat="server" Text="0" />
<asp:Button ID="btn_save" runat="server" Text="添加" OnClick="btn_save_Click" CssClass="layui-btn" ValidationGroup="add" />
</ContentTemplate></asp:UpdatePanel>
<asp:UpdatePanel ID="pnl2" runat="server"><ContentTemplate>
<asp:Button ID="btn_del" runat="server" Text="删除选中" OnClick="btn_del_Click" CssClass="layui-btn layui-btn-danger" OnClientClick="return confirm('删除?')" />
<asp:LinkButton ID="lb_update_order" runat="server" OnClick="lb_update_order_Click" CssClass="layui-btn">保存排序</asp:LinkButton>
<a class="layui-btn pop" href="../quote/export_data.aspx?types=dept" title="导出">导出</a>
<input type="hidden" id="hf_ids" name="hf_ids" />
<asp:ListView ID="lv_lists" runat="server" DataSourceID="sds" DataKeyNames="id">
<LayoutTemplate><table class="layui-table"><tr><th><input type="checkbox" class="chkall" /></th><th>部门</th><th>排序</th></tr>
<tr id="itemPlaceholder" runat="server" /></table></LayoutTemplate>
<ItemTemplate><tr><td><input type="checkbox" class="chk" value="<%# Eval("id") %>" /><asp:HiddenField ID="hf_id" runat="server" Value='<%# Eval("id") %>' /></td><td><%# Eval("catname") %></td>
<td><asp:TextBox ID="txt_orderid" runat="server" Text='<%# Eval("orderid") %>' /></td></tr></ItemTemplate>
</asp:ListView>
</ContentTemplate></asp:UpdatePanel>
<asp:SqlDataSource ID="sds" runat="server" ConnectionString="<%$ ConnectionStrings:connectionString %>" SelectCommand="select id, catname, orderid from users_dept order by orderid, id" />
</asp:Content>
