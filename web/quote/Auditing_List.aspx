<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="Quote.Master" Inherits="Quote.Quote.Auditing_List" Title="待我审批" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<p><asp:DropDownList ID="ddl_types" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddl_types_SelectedIndexChanged" lay-ignore=""><asp:ListItem Value="bom">BOM</asp:ListItem><asp:ListItem Value="quote">报价</asp:ListItem></asp:DropDownList></p>
<asp:ListView ID="lv_list" runat="server" DataSourceID="SqlDataSource1">
<LayoutTemplate><table class="layui-table"><tr><th>ID</th><th>编码</th><th>产品名称</th><th>版本</th><th>申请人</th><th>日期</th><th></th></tr><tr id="itemPlaceholder" runat="server" /></table></LayoutTemplate>
<ItemTemplate><tr><td><%# Eval("id") %></td><td><%# Eval("code") %></td><td><%# Eval("productname") %></td><td><%# Eval("revision") %></td><td><%# Eval("appname") %></td><td><%# Eval("createdate", "{0:yyyy-MM-dd}") %></td>
<td><a href="<%# ddl_types.SelectedValue == "bom" ? "bom_addedit.aspx?id=" : "quote_detail.aspx?id=" %><%# Eval("id") %>">查看</a></td></tr></ItemTemplate>
<EmptyDataTemplate>无数据</EmptyDataTemplate>
</asp:ListView>
<asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:connectionString %>" OnSelecting="SqlDataSource1_Selecting"
SelectCommand="select id, productcode code, productname, revision, appname, createdate from purchase_bom where @types='bom' and waituid=@uid and isdraft=0 and auditstatus=0
union all select id, quotecode, productname, revision, appname, createdate from purchase_quote where @types='quote' and waituid=@uid and isdraft=0 and auditstatus=0 order by id desc">
<SelectParameters><asp:ControlParameter Name="types" ControlID="ddl_types" PropertyName="SelectedValue" /><asp:Parameter Name="uid" Type="Int32" /></SelectParameters>
</asp:SqlDataSource>
</asp:Content>
