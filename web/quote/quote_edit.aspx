<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="Quote.Master" Inherits="ellera.ellera.quote_edit" Title="报价单" ClientIDMode="Static" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<asp:Panel ID="pnl_rotate" runat="server" CssClass="layui-form">
<p>报价单号 <asp:TextBox ID="quotecode" runat="server" /> 名称 <asp:TextBox ID="quotename" runat="server" /> 版本 <asp:TextBox ID="revision" runat="server" /> 操作人 <asp:TextBox ID="opname" runat="server" ReadOnly="true" /></p>
<p>BOM ID <asp:TextBox ID="bomid" runat="server" /> 产品编码 <asp:TextBox ID="productcode" runat="server" /> 产品名称 <asp:TextBox ID="productname" runat="server" /> BOM版本 <asp:TextBox ID="bomrevision" runat="server" /></p>
<p>客户编码 <asp:TextBox ID="customercode" runat="server" /> 客户名称 <asp:TextBox ID="customername" runat="server" /> 销售 <asp:TextBox ID="sellname" runat="server" /> 日期 <asp:TextBox ID="dt_quotedate" runat="server" /></p>
<p>数量 <asp:TextBox ID="quantity" runat="server" /> <asp:DropDownList ID="ddl_piece" runat="server" /> 模具费 <asp:TextBox ID="toolingcost" runat="server" /> 工时 <asp:TextBox ID="workhour" runat="server" /> 工时费用 <asp:TextBox ID="workprice" runat="server" /></p>
<p>管理费率% <asp:TextBox ID="mgrrate" runat="server" /> 利润费率% <asp:TextBox ID="profitrate" runat="server" /> 调整费率% <asp:TextBox ID="adjustrate" runat="server" /></p>
<p>物料费 <asp:TextBox ID="materialfee" runat="server" /> 工时费 <asp:TextBox ID="workfee" runat="server" ReadOnly="true" /> 管理费 <asp:TextBox ID="mgrfee" runat="server" ReadOnly="true" />
利润 <asp:TextBox ID="profitfee" runat="server" ReadOnly="true" /> 调整费 <asp:TextBox ID="adjustfee" runat="server" ReadOnly="true" /> 价格 <asp:TextBox ID="price" runat="server" ReadOnly="true" /></p>
<p><a class="pop" href="tip.aspx" title="说明">计算说明</a> <a class="pop" href="cale/cal_rate.aspx" title="费率计算">费率计算</a></p>
</asp:Panel>
<p><asp:Label ID="lbl_tip" runat="server" ForeColor="Red" /> 子件价格合计 <%= hf_itemprice.Value %><asp:HiddenField ID="hf_itemprice" runat="server" /></p>
<asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate>
<asp:GridView ID="gv_items" runat="server" DataSourceID="sds" DataKeyNames="id" AutoGenerateColumns="false" CssClass="layui-table" OnRowUpdated="gv_items_RowUpdated">
<Columns><asp:CommandField ShowEditButton="true" />
<asp:BoundField DataField="itemcode" HeaderText="编码" ReadOnly="true" /><asp:BoundField DataField="itemname" HeaderText="名称" ReadOnly="true" /><asp:BoundField DataField="spec" HeaderText="规格" ReadOnly="true" />
<asp:BoundField DataField="num" HeaderText="数量" /><asp:BoundField DataField="price" HeaderText="价格" /><asp:BoundField DataField="currency" HeaderText="货币" />
<asp:BoundField DataField="supplyname" HeaderText="供应商" /><asp:BoundField DataField="leadtime" HeaderText="交货期" />
<asp:HyperLinkField DataNavigateUrlFields="itemcode" DataNavigateUrlFormatString="redirect.aspx?t=compareprice&amp;code={0}" Text="比价" ControlStyle-CssClass="pop" />
<asp:TemplateField><ItemTemplate><a class="pop" title="子件价格" href="quote_price_item.aspx?code=<%# HttpUtility.UrlEncode(Eval("itemcode") + "") %>&amp;id=<%# Eval("quoteid") %>&amp;customercode=<%# HttpUtility.UrlEncode(customercode.Text) %>">子件价格</a></ItemTemplate></asp:TemplateField>
<asp:HyperLinkField DataNavigateUrlFields="itemcode,quoteid" DataNavigateUrlFormatString="lastest_quote_his.aspx?code={0}&amp;id={1}" Text="历史报价" /></Columns>
</asp:GridView>
<asp:SqlDataSource ID="sds" runat="server" ConnectionString="<%$ ConnectionStrings:connectionString %>"
 SelectCommand="select * from purchase_quote_items where quoteid=@quoteid order by id"
 UpdateCommand="update purchase_quote_items set num=@num, price=@price, currency=@currency, supplyname=@supplyname, leadtime=@leadtime where id=@id">
<SelectParameters><asp:QueryStringParameter Name="quoteid" QueryStringField="id" Type="Int32" /></SelectParameters>
<UpdateParameters><asp:Parameter Name="num" Type="Decimal" /><asp:Parameter Name="price" Type="Decimal" /><asp:Parameter Name="id" Type="Int32" /></UpdateParameters>
</asp:SqlDataSource>
</ContentTemplate></asp:UpdatePanel>
<p><asp:Button ID="btn_save" runat="server" Text="保存" CssClass="layui-btn" OnClick="btn_save_Click" />
<asp:Button ID="fix_price" runat="server" Text="修正价格" CssClass="layui-btn" OnClick="fix_price_Click" />
<asp:Button ID="delete" runat="server" Text="删除" CssClass="layui-btn layui-btn-danger" OnClick="delete_Click" OnClientClick="return confirm('删除?')" />
<a class="layui-btn" href="quote_edit_price_adjust.aspx?id=<%= id %>">调整价格</a> <a class="layui-btn" href="quote_detail.aspx?id=<%= id %>">详情</a>
<a class="layui-btn pop" href="quote_edit_supply.aspx?id=<%= id %>" title="供应商">供应商</a>
<a class="layui-btn" href="NextStep.aspx?t=quote&id=<%= id %>">提交审批</a></p>
</asp:Content>
