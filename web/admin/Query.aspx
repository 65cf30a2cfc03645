<%@ Page Title="查询" Language="C#" MasterPageFile="Admin.Master" AutoEventWireup="true" Inherits="Quote.Admin.Query" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
产品编号 <asp:TextBox ID="productcode" runat="server" /> 产品名称 <asp:TextBox ID="productname" runat="server" /> 设计人 <asp:TextBox ID="designname" runat="server" /><br />
报价编号 <asp:TextBox ID="quotecode" runat="server" /> 报价名称 <asp:TextBox ID="quotename" runat="server" /> 销售 <asp:TextBox ID="sellname" runat="server" /><br />
客户编号 <asp:TextBox ID="customercode" runat="server" /> 客户名称 <asp:TextBox ID="customername" runat="server" />
<asp:Button ID="btn_search" runat="server" Text="搜索" CssClass="layui-btn" OnClick="btn_search_Click" />
共 <asp:Label ID="lbl_total" runat="server" /> 条
<asp:ListView ID="lv_lists" runat="server" DataSourceID="SqlDataSource1">
<LayoutTemplate><table class="layui-table"><tr><th>产品编号</th><th>产品名称</th><th>版本</th><th>设计人</th><th>客户编号</th><th>客户名称</th><th>报价编号</th><th>报价名称</th><th>销售</th><th>报价</th></tr>
<tr id="itemPlaceholder" runat="server" /></table></LayoutTemplate>
<ItemTemplate><tr><td><%# Eval("productcode") %></td><td><%# Eval("productname") %></td><td><%# Eval("revision") %></td><td><%# Eval("designname") %></td><td><%# Eval("customercode") %></td><td><%# Eval("customername") %></td>
<td><a href="../quote/quote_edit.aspx?id=<%# Eval("quoteid") %>"><%# Eval("quotecode") %></a></td><td><%# Eval("quotename") %></td><td><%# Eval("sellname") %></td><td><%# Eval("price") %></td></tr></ItemTemplate>
</asp:ListView>
<asp:DataPager ID="DataPager1" runat="server" PagedControlID="lv_lists" PageSize="20"><Fields><asp:NumericPagerField /></Fields></asp:DataPager>
<asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:connectionString %>" OnSelected="SqlDataSource1_Selected" CancelSelectOnNullParameter="false"
SelectCommand="select b.productcode, b.productname, b.revision, b.designname, b.customercode, b.customername, q.id as quoteid, q.quotecode, q.quotename, q.sellname, q.price from purchase_bom b left join purchase_quote q on q.bomid=b.id
where isnull(b.productcode,'') like '%'+@productcode+'%' and isnull(b.productname,'') like '%'+@productname+'%' and isnull(b.designname,'') like '%'+@designname+'%'
and isnull(q.quotecode,'') like '%'+@quotecode+'%' and isnull(q.quotename,'') like '%'+@quotename+'%' and isnull(q.sellname,'') like '%'+@sellname+'%'
and isnull(b.customercode,'') like '%'+@customercode+'%' and isnull(b.customername,'') like '%'+@customername+'%' order by b.id desc, q.id desc">
<SelectParameters>
<asp:ControlParameter Name="productcode" ControlID="productcode" PropertyName="Text" ConvertEmptyStringToNull="false" />
<asp:ControlParameter Name="productname" ControlID="productname" PropertyName="Text" ConvertEmptyStringToNull="false" />
<asp:ControlParameter Name="designname" ControlID="designname" PropertyName="Text" ConvertEmptyStringToNull="false" />
<asp:ControlParameter Name="quotecode" ControlID="quotecode" PropertyName="Text" ConvertEmptyStringToNull="false" />
<asp:ControlParameter Name="quotename" ControlID="quotename" PropertyName="Text" ConvertEmptyStringToNull="false" />
<asp:ControlParameter Name="sellname" ControlID="sellname" PropertyName="Text" ConvertEmptyStringToNull="false" />
<asp:ControlParameter Name="customercode" ControlID="customercode" PropertyName="Text" ConvertEmptyStringToNull="false" />
<asp:ControlParameter Name="customername" ControlID="customername" PropertyName="Text" ConvertEmptyStringToNull="false" />
</SelectParameters></asp:SqlDataSource>
</asp:Content>
