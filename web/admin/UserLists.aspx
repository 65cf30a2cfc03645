<%@ Page Title="用户" Language="C#" MasterPageFile="Admin.Master" AutoEventWireup="true" Inherits="ServiceDesk.Admin.UserLists" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<asp:UpdatePanel ID="pn1" runat="server"><ContentTemplate>
编号 <asp:TextBox ID="txt_id" runat="server" /> 姓名 <asp:TextBox ID="txt_username" runat="server" />
邮箱 <asp:TextBox ID="txt_email" runat="server" /> 电话 <asp:TextBox ID="txt_tel" runat="server" />
部门 <asp:DropDownList ID="ddl_dept" runat="server" />
<asp:Button ID="lb_search" runat="server" Text="搜索" CssClass="layui-btn" OnClick="lb_search_Click" />
</ContentTemplate></asp:UpdatePanel>
<asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate>
<a class="layui-btn pop" href="UserEditUser.aspx" title="新用户">新用户</a>
<a class="layui-btn pop" href="UserImportsFromAD.aspx" title="从AD导入">从AD导入</a> <a class="layui-btn pop" href="UserTb_ad.aspx" title="AD同步">AD同步</a> <a class="layui-btn pop" href="../quote/export_data.aspx?types=users" title="导出">导出</a>
<asp:Button ID="btn_del" runat="server" Text="删除选中" OnClick="btn_del_Click" CssClass="layui-btn layui-btn-danger" OnClientClick="return confirm('删除?')" />
共 <asp:Label ID="lbl_total" runat="server" /> 人
<input type="hidden" id="hf_ids" name="hf_ids" />
<asp:ListView ID="lv_lists" runat="server" DataSourceID="SqlDataSource1" DataKeyNames="uid">
<LayoutTemplate><table class="layui-table"><tr><th><input type="checkbox" class="chkall" /></th><th>编号</th><th>用户名</th><th>姓名</th><th>邮箱</th><th>电话</th><th>部门</th><th>启用</th></tr>
<tr id="itemPlaceholder" runat="server" /></table></LayoutTemplate>
<ItemTemplate><tr><td><input type="checkbox" class="chk" value="<%# Eval("uid") %>" /></td><td><%# Eval("uid") %></td>
<td><a class="pop" href="UserEditUser.aspx?id=<%# Eval("uid") %>"><%# Eval("username") %></a></td><td><%# Eval("displayname") %></td><td><%# Eval("email") %></td><td><%# Eval("tel") %></td><td><%# Eval("department") %></td>
<td><input type="checkbox" <%# Eval("isenable").ToString()=="0" ? "" : "checked" %> onclick="$.get('UserLists.aspx',{t:'setisenable',uid:'<%# Eval("uid") %>',isenable:this.checked?1:0})" /></td></tr></ItemTemplate>
</asp:ListView>
<asp:DataPager ID="DataPager1" runat="server" PagedControlID="lv_lists" PageSize="20"><Fields><asp:NumericPagerField /></Fields></asp:DataPager>
</ContentTemplate></asp:UpdatePanel>
<asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:connectionString %>" OnSelected="SqlDataSource1_Selected" CancelSelectOnNullParameter="false"
SelectCommand="select * from users_users where (@id='' or cast(uid as nvarchar(20))=@id) and (@username='' or username like '%'+@username+'%' or displayname like '%'+@username+'%') and (@email='' or email like '%'+@email+'%') and (@tel='' or tel like '%'+@tel+'%' or mobile like '%'+@tel+'%') and (@dept='' or department=@dept) order by uid desc">
<SelectParameters>
<asp:ControlParameter Name="id" ControlID="txt_id" PropertyName="Text" ConvertEmptyStringToNull="false" DefaultValue="" />
<asp:ControlParameter Name="username" ControlID="txt_username" PropertyName="Text" ConvertEmptyStringToNull="false" />
<asp:ControlParameter Name="email" ControlID="txt_email" PropertyName="Text" ConvertEmptyStringToNull="false" />
<asp:ControlParameter Name="tel" ControlID="txt_tel" PropertyName="Text" ConvertEmptyStringToNull="false" />
<asp:ControlParameter Name="dept" ControlID="ddl_dept" PropertyName="SelectedValue" ConvertEmptyStringToNull="false" />
</SelectParameters></asp:SqlDataSource>
</asp:Content>
