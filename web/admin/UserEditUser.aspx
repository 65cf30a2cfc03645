<%@ Page Title="用户" Language="C#" MasterPageFile="Basic.Master" AutoEventWireup="true" Inherits="ServiceDesk.Admin.UserEditUser" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<table class="layui-table">
<tr><td>用户名</td><td><asp:TextBox ID="username" runat="server" /><asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="username" Display="Dynamic" ErrorMessage="请输入用户名" /></td></tr>
<asp:PlaceHolder ID="pl_pwd" runat="server"><tr><td>密码</td><td><asp:TextBox ID="password" runat="server" /><asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="password" Display="Dynamic" ErrorMessage="请输入密码" /></td></tr></asp:PlaceHolder>
<tr><td>头像</td><td><img id="img_avtor" src="" alt="" style="max-height:60px" /> <a class="pop layui-btn layui-btn-sm" href="Upload.aspx" title="上传头像">上传</a> <asp:TextBox ID="image_small" runat="server" /><asp:TextBox ID="image_big" runat="server" style="display:none" /></td></tr>
<tr><td>邮箱</td><td><asp:TextBox ID="email" runat="server" /></td></tr>
<tr><td>部门</td><td><asp:TextBox ID="department" runat="server" /></td></tr>
<tr><td>姓名</td><td><asp:TextBox ID="displayname" runat="server" /></td></tr>
<tr><td>电话</td><td><asp:TextBox ID="tel" runat="server" /></td></tr>
<tr><td>传真</td><td><asp:TextBox ID="fax" runat="server" /></td></tr>
<tr><td>办公室</td><td><asp:TextBox ID="office" runat="server" /></td></tr>
<tr><td>职位</td><td><asp:TextBox ID="title" runat="server" /></td></tr>
<tr><td>手机</td><td><asp:TextBox ID="mobile" runat="server" /></td></tr>
<tr><td>工号</td><td><asp:TextBox ID="staffcode" runat="server" /></td></tr>
<tr><td>性别</td><td><asp:DropDownList ID="sex" runat="server"><asp:ListItem Value="男">男</asp:ListItem><asp:ListItem Value="女">女</asp:ListItem></asp:DropDownList></td></tr>
<tr><td>简介</td><td><asp:TextBox ID="intro" runat="server" TextMode="MultiLine" /></td></tr>
<tr><td>角色</td><td><% string mine = UsersHelper.GetRoles(uid); foreach (System.Data.DataRow r in UsersHelper.GetAllRoles().Rows) { %><label><input type="checkbox" name="_roles" value="<%: r["rolename"] %>" <%= mine.Contains(";" + r["rolename"] + ";") ? "checked" : "" %> /> <%: r["rolename"] %></label> <% } %></td></tr>
<tr><td>邮件通知</td><td><input type="checkbox" id="cb_notice" runat="server" /> 把账户和密码发到用户邮箱</td></tr>
</table>
<asp:Button ID="add" runat="server" Text="添加" OnClick="add_Click" CssClass="layui-btn" />
<asp:Button ID="update" runat="server" Text="保存" OnClick="update_Click" CssClass="layui-btn" />
<asp:Button ID="del" runat="server" Text="删除" OnClick="del_Click" CssClass="layui-btn layui-btn-danger" CausesValidation="false" OnClientClick="return confirm('删除?')" />
</asp:Content>
