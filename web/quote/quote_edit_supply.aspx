<%@ Page Language="C#" AutoEventWireup="true" Inherits="ellera.ellera.quote_edit_supply" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>供应商</title><link rel="stylesheet" href="../lib/layui/css/layui.css" />
<script src="../lib/jquery.min.js"></script><script src="../lib/layui/layui.js"></script><script src="../js/site.js"></script></head>
<body>
<form id="form1" runat="server">
<asp:GridView ID="gv_list" runat="server" DataSourceID="sds" DataKeyNames="id" AutoGenerateColumns="false" CssClass="layui-table">
<Columns><asp:CommandField ShowEditButton="true" /><asp:BoundField DataField="itemcode" HeaderText="编码" ReadOnly="true" /><asp:BoundField DataField="itemname" HeaderText="名称" ReadOnly="true" />
<asp:TemplateField HeaderText="供应商编码"><ItemTemplate><a class="pop" href="redirect.aspx?t=supply&amp;code=<%# HttpUtility.UrlEncode(Eval("supplycode") + "") %>" title="供应商"><%# Eval("supplycode") %></a></ItemTemplate>
<EditItemTemplate><asp:TextBox ID="supplycode" runat="server" ClientIDMode="Static" Text='<%# Bind("supplycode") %>' /> <a class="pop" href="pop_supply.aspx" title="选择供应商">选择</a></EditItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="供应商"><ItemTemplate><%# Eval("supplyname") %></ItemTemplate><EditItemTemplate><asp:TextBox ID="supplyname" runat="server" ClientIDMode="Static" Text='<%# Bind("supplyname") %>' /></EditItemTemplate></asp:TemplateField></Columns>
</asp:GridView>
<asp:SqlDataSource ID="sds" runat="server" ConnectionString="<%$ ConnectionStrings:connectionString %>"
 SelectCommand="select id, itemcode, itemname, supplycode, supplyname from purchase_quote_items where quoteid=@quoteid order by id"
 UpdateCommand="update purchase_quote_items set supplycode=@supplycode, supplyname=@supplyname where id=@id">
<SelectParameters><asp:QueryStringParameter Name="quoteid" QueryStringField="id" Type="Int32" /></SelectParameters></asp:SqlDataSource>
</form>
</body>
</html>
