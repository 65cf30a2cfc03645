<%@ Page Title="角色" Language="C#" MasterPageFile="Admin.Master" AutoEventWireup="true" Inherits="ServiceDesk.Admin.UserRoles" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<asp:UpdatePanel ID="pnl1" runat="server"><ContentTemplate>
角色 <asp:TextBox ID="txt_catname" runat="server" /><asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txt_catname" Display="Dynamic" ErrorMessage="请输入角色" ValidationGroup="add" />
类型 <asp:TextBox ID="txt_roletype" runat="server" />
<asp:Button ID="btn_save" runat="server" Text="添加" OnClick="btn_save_Click" CssClass="layui-btn" ValidationGroup="add" />
</ContentTemplate></asp:UpdatePanel>
<asp:UpdatePanel ID="pnl2" runat="server"><ContentTemplate>
<asp:Button ID="btn_del" runat="server" Text="删除选中" OnClick="btn_del_Click" CssClass="layui-btn layui-btn-danger" OnClientClick="return confirm('删除?')" />
<input type="hidden" id="hf_ids" name="hf_ids" />
<asp:ListView ID="lv_lists" runat="server" DataSourceID="sds" DataKeyNames="id">
<LayoutTemplate><table class="layui-table"><tr><th><input type="checkbox" class="chkall" /></th><th>角色</th><th>类型</th></tr>
<tr id="itemPlaceholder" runat="server" /></table></LayoutTemplate>
<ItemTemplate><tr><td><input type="checkbox" class="chk" value="<%# Eval("id") %>" /></td><td><%# Eval("rolename") %></td><td><%# Eval("roletype") %></td></tr></ItemTemplate>
</asp:ListView>
</ContentTemplate></asp:UpdatePanel>
<asp:SqlDataSource ID="sds" runat="server" ConnectionString="<%$ ConnectionStrings:connectionString %>" SelectCommand="select id, rolename, roletype from users_roles order by id" />
</asp:Content>
