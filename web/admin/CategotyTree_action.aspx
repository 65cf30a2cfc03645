<%@ Page Title="分类" Language="C#" MasterPageFile="Basic.Master" AutoEventWireup="true" Inherits="edoc.edoc.CategoryTree_Action" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<asp:Panel ID="pnl_info" runat="server" Visible="false">
<p>编码 <asp:TextBox ID="txt_catcode" runat="server" /></p>
<asp:PlaceHolder ID="ph_role" runat="server" Visible="false"><p class="layui-form">角色 <asp:Label ID="lbl_roles" runat="server" /></p></asp:PlaceHolder>
</asp:Panel>
<asp:Panel ID="pnl_new" runat="server" Visible="false">
<p>上级: <asp:Label ID="lbl_parent" runat="server" /></p>
<p>名称 <asp:TextBox ID="txt_foldername" runat="server" /><asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txt_foldername" Display="Dynamic" ErrorMessage="请输入名称" /></p>
<asp:Button ID="btn_new" runat="server" Text="添加" OnClick="btn_new_Click" CssClass="layui-btn" />
</asp:Panel>
<asp:Panel ID="pnl_edit" runat="server" Visible="false">
<p>原名称: <asp:Label ID="lbl_foldername2" runat="server" /></p>
<p>新名称 <asp:TextBox ID="txt_newfoldername2" runat="server" /><asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txt_newfoldername2" Display="Dynamic" ErrorMessage="请输入名称" /></p>
<asp:Button ID="btn_edit" runat="server" Text="保存" OnClick="btn_edit_Click" CssClass="layui-btn" />
</asp:Panel>
<asp:Panel ID="pnl_del" runat="server" Visible="false">
<p>删除 <asp:TextBox ID="lbl_foldername" runat="server" ReadOnly="true" /> 及其所有子类?</p>
<asp:Button ID="btn_del" runat="server" Text="删除" OnClick="btn_del_Click" CssClass="layui-btn layui-btn-danger" />
</asp:Panel>
<asp:Panel ID="pnl_move" runat="server" Visible="false">
<p>把 <asp:Label ID="lbl_foldername3" runat="server" /> 移到 <asp:DropDownList ID="ddl_parentname" runat="server" /></p>
<asp:Button ID="btn_move" runat="server" Text="移动" OnClick="btn_move_Click" CssClass="layui-btn" />
</asp:Panel>
<script>if (window.layui) layui.use('form', function () { layui.form.render(); });</script>
</asp:Content>
