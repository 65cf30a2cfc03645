<%@ Page Title="模板列" Language="C#" MasterPageFile="Basic.Master" AutoEventWireup="true" Inherits="quote.Admin.ExcelTemplate_Detail" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<table class="layui-table"><tr><th>数据库列</th><th>Excel 列名</th><th>使用</th><th>排序</th></tr>
<asp:Repeater ID="rpt_cols" runat="server"><ItemTemplate><tr>
<td><asp:Label ID="name" runat="server" Text='<%# Eval("name") %>' /></td>
<td><asp:TextBox ID="colexcelname" runat="server" Text='<%# Eval("colexcelname") %>' /></td>
<td><asp:TextBox ID="txt_isuse" runat="server" Text='<%# Eval("isuse") %>' /></td>
<td><asp:TextBox ID="orderid" runat="server" Text='<%# Eval("orderid") %>' /></td>
</tr></ItemTemplate></asp:Repeater></table>
<asp:Button ID="btn_save" runat="server" Text="保存并生成模板" OnClick="btn_save_Click" CssClass="layui-btn" />
<asp:Button ID="Button1" runat="server" Text="删除设置" OnClick="Button1_Click" CssClass="layui-btn layui-btn-danger" OnClientClick="return confirm('删除?')" />
</asp:Content>
