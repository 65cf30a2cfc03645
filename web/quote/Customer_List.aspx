<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="Quote.Master" Inherits="Quote.Quote.Customer_List" Title="客户" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<input type="hidden" id="hf_ids" name="hf_ids" />
<asp:UpdatePanel ID="pn1" runat="server"><ContentTemplate>
<p>客户号 <asp:TextBox ID="txt_customercode" runat="server" /> 名称 <asp:TextBox ID="txt_name" runat="server" />
地址 <asp:TextBox ID="txt_address" runat="server" /> 联系人 <asp:TextBox ID="txt_contactname" runat="server" />
电话 <asp:TextBox ID="txt_contacttel" runat="server" /> 付款方式 <asp:TextBox ID="txt_paytype" runat="server" />
<asp:Button ID="lb_search" runat="server" Text="搜索" CssClass="layui-btn" OnClick="lb_search_Click" />
<asp:Button ID="btn_del" runat="server" Text="删除" CssClass="layui-btn layui-btn-danger" OnClick="btn_del_Click" OnClientClick="return confirm('确定删除?')" />
<a class="layui-btn pop" href="customer_addedit.aspx" title="客户">添加</a></p>
</ContentTemplate></asp:UpdatePanel>
<asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate>
<p>共 <asp:Label ID="lbl_total" runat="server" /> 条</p>
<asp:ListView ID="lv_lists" runat="server" DataSourceID="SqlDataSource1" DataKeyNames="id">
<LayoutTemplate><table class="layui-table"><tr><th><input type="checkbox" class="chkall" /></th><th>客户号</th><th>名称</th><th>城市</th><th>国家</th><th>地址</th><th>联系人</th><th>电话</th><th>邮件</th><th>付款方式</th></tr><tr runat="server" id="itemPlaceholder" /></table></LayoutTemplate>
<ItemTemplate><tr><td><input type="checkbox" class="chk" value="<%# Eval("id") %>" /></td><td><a class="pop" href="customer_addedit.aspx?id=<%# Eval("id") %>" title="客户"><%# Eval("customercode") %></a></td><td><%# Eval("name") %></td><td><%# Eval("city") %></td><td><%# Eval("country") %></td><td><%# Eval("address") %></td><td><%# Eval("contactname") %></td><td><%# Eval("contacttel") %></td><td><%# Eval("contactemail") %></td><td><%# Eval("paytype") %></td></tr></ItemTemplate>
</asp:ListView>
<asp:DataPager ID="DataPager1" runat="server" PagedControlID="lv_lists" PageSize="20"><Fields><asp:NumericPagerField /></Fields></asp:DataPager>
<asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:connectionString %>" OnSelected="SqlDataSource1_Selected" CancelSelectOnNullParameter="false"
SelectCommand="SELECT id,customercode,name,city,country,address,contactname,contacttel,contactemail,paytype FROM purchase_customer WHERE ISNULL(customercode,'') LIKE '%'+@customercode+'%' AND ISNULL(name,'') LIKE '%'+@name+'%' AND ISNULL(address,'') LIKE '%'+@address+'%' AND ISNULL(contactname,'') LIKE '%'+@contactname+'%' AND ISNULL(contacttel,'') LIKE '%'+@contacttel+'%' AND ISNULL(paytype,'') LIKE '%'+@paytype+'%' ORDER BY id DESC">
<SelectParameters>
<asp:ControlParameter Name="customercode" ControlID="txt_customercode" PropertyName="Text" ConvertEmptyStringToNull="false" DefaultValue="" />
<asp:ControlParameter Name="name" ControlID="txt_name" PropertyName="Text" ConvertEmptyStringToNull="false" DefaultValue="" />
<asp:ControlParameter Name="address" ControlID="txt_address" PropertyName="Text" ConvertEmptyStringToNull="false" DefaultValue="" />
<asp:ControlParameter Name="contactname" ControlID="txt_contactname" PropertyName="Text" ConvertEmptyStringToNull="false" DefaultValue="" />
<asp:ControlParameter Name="contacttel" ControlID="txt_contacttel" PropertyName="Text" ConvertEmptyStringToNull="false" DefaultValue="" />
<asp:ControlParameter Name="paytype" ControlID="txt_paytype" PropertyName="Text" ConvertEmptyStringToNull="false" DefaultValue="" />
</SelectParameters>
</asp:SqlDataSource>
</ContentTemplate></asp:UpdatePanel>
</asp:Content>
