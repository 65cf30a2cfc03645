<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="Quote.Master" Inherits="Quote.Quote.Supply_List" Title="供应商" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<input type="hidden" id="hf_ids" name="hf_ids" />
<asp:UpdatePanel ID="pn1" runat="server"><ContentTemplate>
<p>编号 <asp:TextBox ID="txt_supplycode" runat="server" /> 名称 <asp:TextBox ID="txt_supplyname" runat="server" />
联系人 <asp:TextBox ID="txt_contactname" runat="server" /> 手机 <asp:TextBox ID="txt_mobile" runat="server" />
等级 <asp:DropDownList ID="ddl_levels" runat="server"><asp:ListItem Value="">全部</asp:ListItem><asp:ListItem>A</asp:ListItem><asp:ListItem>B</asp:ListItem><asp:ListItem>C</asp:ListItem></asp:DropDownList>
标签 <asp:TextBox ID="txt_tags" runat="server" />
<asp:Button ID="lb_search" runat="server" Text="搜索" CssClass="layui-btn" OnClick="lb_search_Click" />
<asp:Button ID="btn_del" runat="server" Text="删除" CssClass="layui-btn layui-btn-danger" OnClick="btn_del_Click" OnClientClick="return confirm('确定删除?')" />
<a class="layui-btn pop" href="ImportData.aspx?types=supplylist" title="导入">导入</a> <a class="layui-btn pop" href="export_data.aspx?types=supplylist" title="导出">导出</a>
<a class="layui-btn pop" href="Supply_Addedit.aspx" title="供应商">添加</a> <a class="layui-btn pop" href="Tags.aspx?t=supply" title="标签">标签</a></p>
</ContentTemplate></asp:UpdatePanel>
<asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate>
<p>共 <asp:Label ID="lbl_total" runat="server" /> 条</p>
<asp:ListView ID="lv_lists" runat="server" DataSourceID="SqlDataSource1" DataKeyNames="id">
<LayoutTemplate><table class="layui-table"><tr><th><input type="checkbox" class="chkall" /></th><th>编号</th><th>名称</th><th>联系人</th><th>手机</th><th>电话</th><th>邮件</th><th>等级</th><th>标签</th></tr><tr runat="server" id="itemPlaceholder" /></table></LayoutTemplate>
<ItemTemplate><tr><td><input type="checkbox" class="chk" value="<%# Eval("id") %>" /></td><td><a class="pop" href="Supply_Addedit.aspx?id=<%# Eval("id") %>" title="供应商"><%# Eval("supplycode") %></a></td><td><%# Eval("supplyname") %></td><td><%# Eval("contactname") %></td><td><%# Eval("mobile") %></td><td><%# Eval("tel") %></td><td><%# Eval("email") %></td><td><%# Eval("levels") %></td><td><%# Eval("tags") %></td></tr></ItemTemplate>
</asp:ListView>
<asp:DataPager ID="DataPager1" runat="server" PagedControlID="lv_lists" PageSize="20"><Fields><asp:NumericPagerField /></Fields></asp:DataPager>
<asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:connectionString %>" OnSelected="SqlDataSource1_Selected" CancelSelectOnNullParameter="false"
SelectCommand="SELECT id,supplycode,supplyname,contactname,mobile,tel,email,levels,tags FROM purchase_supply WHERE ISNULL(supplycode,'') LIKE '%'+@supplycode+'%' AND ISNULL(supplyname,'') LIKE '%'+@supplyname+'%' AND ISNULL(contactname,'') LIKE '%'+@contactname+'%' AND ISNULL(mobile,'') LIKE '%'+@mobile+'%' AND (@levels='' OR levels=@levels) AND ISNULL(tags,'') LIKE '%'+@tags+'%' ORDER BY id DESC">
<SelectParameters>
<asp:ControlParameter Name="supplycode" ControlID="txt_supplycode" PropertyName="Text" ConvertEmptyStringToNull="false" DefaultValue="" />
<asp:ControlParameter Name="supplyname" ControlID="txt_supplyname" PropertyName="Text" ConvertEmptyStringToNull="false" DefaultValue="" />
<asp:ControlParameter Name="contactname" ControlID="txt_contactname" PropertyName="Text" ConvertEmptyStringToNull="false" DefaultValue="" />
<asp:ControlParameter Name="mobile" ControlID="txt_mobile" PropertyName="Text" ConvertEmptyStringToNull="false" DefaultValue="" />
<asp:ControlParameter Name="levels" ControlID="ddl_levels" PropertyName="SelectedValue" ConvertEmptyStringToNull="false" DefaultValue="" />
<asp:ControlParameter Name="tags" ControlID="txt_tags" PropertyName="Text" ConvertEmptyStringToNull="false" DefaultValue="" />
</SelectParameters>
</asp:SqlDataSource>
</ContentTemplate></asp:UpdatePanel>
</asp:Content>
