<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="Quote.Master" Inherits="Quote.Quote.Maker_List" Title="制造商" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<asp:UpdatePanel ID="pnl1" runat="server"><ContentTemplate>
<p>代码 <asp:TextBox ID="txt_code" runat="server" /><asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txt_code" ErrorMessage="必填" Display="Dynamic" ValidationGroup="add" />
名称 <asp:TextBox ID="txt_name" runat="server" /><asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txt_name" ErrorMessage="必填" Display="Dynamic" ValidationGroup="add" />
全称 <asp:TextBox ID="txt_fullname" runat="server" /> 备注 <asp:TextBox ID="txt_note" runat="server" />
<asp:Button ID="btn_save" runat="server" Text="添加" CssClass="layui-btn" OnClick="btn_save_Click" ValidationGroup="add" />
<asp:Button ID="btn_search" runat="server" Text="搜索" CssClass="layui-btn" CausesValidation="false" OnClick="btn_search_Click" /></p>
</ContentTemplate></asp:UpdatePanel>
<asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate>
<p>共 <asp:Label ID="lbl_total" runat="server" /> 条</p>
<asp:ListView ID="lv_lists" runat="server" DataSourceID="SqlDataSource1">
<LayoutTemplate><table class="layui-table"><tr><th>代码</th><th>名称</th><th>全称</th><th>备注</th><th>添加日期</th></tr><tr runat="server" id="itemPlaceholder" /></table></LayoutTemplate>
<ItemTemplate><tr><td><%# Eval("code") %></td><td><%# Eval("name") %></td><td><%# Eval("fullname") %></td><td><%# Eval("note") %></td><td><%# Eval("adddate", "{0:yyyy-MM-dd}") %></td></tr></ItemTemplate>
</asp:ListView>
<asp:DataPager ID="DataPager1" runat="server" PagedControlID="lv_lists" PageSize="20"><Fields><asp:NumericPagerField /></Fields></asp:DataPager>
<asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:connectionString %>" OnSelected="SqlDataSource1_Selected" CancelSelectOnNullParameter="false"
SelectCommand="SELECT id,code,name,fullname,note,adddate FROM purchase_maker WHERE ISNULL(code,'') LIKE '%'+@code+'%' AND ISNULL(name,'')+ISNULL(fullname,'') LIKE '%'+@name+'%' ORDER BY id DESC">
<SelectParameters>
<asp:ControlParameter Name="code" ControlID="txt_code" PropertyName="Text" ConvertEmptyStringToNull="false" DefaultValue="" />
<asp:ControlParameter Name="name" ControlID="txt_name" PropertyName="Text" ConvertEmptyStringToNull="false" DefaultValue="" />
</SelectParameters>
</asp:SqlDataSource>
</ContentTemplate></asp:UpdatePanel>
</asp:Content>
