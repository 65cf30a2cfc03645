<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="Quote.Master" Inherits="ellera.ellera.quote_add" Title="新建报价" ClientIDMode="Static" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<asp:Panel ID="pnl_rotate" runat="server" CssClass="layui-form">
<p>申请人 <asp:TextBox ID="appname" runat="server" ReadOnly="true" /><asp:TextBox ID="appuid" runat="server" style="display:none" /><asp:TextBox ID="guid" runat="server" style="display:none" /></p>
<p>报价单号 <asp:TextBox ID="quotecode" runat="server" /><asp:RequiredFieldValidator ID="req2" runat="server" ControlToValidate="quotecode" Display="Dynamic" ErrorMessage="*" />
名称 <asp:TextBox ID="quotename" runat="server" /><asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="quotename" Display="Dynamic" ErrorMessage="*" />
版本 <asp:TextBox ID="revision" runat="server" /><asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="revision" Display="Dynamic" ErrorMessage="*" /></p>
<p>BOM ID <asp:TextBox ID="bomid" runat="server" /><asp:RequiredFieldValidator ID="fr" runat="server" ControlToValidate="bomid" Display="Dynamic" ErrorMessage="*" /><a class="pop" href="select_Product.aspx">选择BOM</a>
产品编码 <asp:TextBox ID="productcode" runat="server" /> 产品名称 <asp:TextBox ID="productname" runat="server" /> BOM版本 <asp:TextBox ID="bomrevision" runat="server" /></p>
<p>客户编码 <asp:TextBox ID="customercode" runat="server" /> 客户名称 <asp:TextBox ID="customername" runat="server" /> <a class="pop" href="pop_customer.aspx">选择客户</a>
销售 <asp:TextBox ID="sellname" runat="server" /> 日期 <asp:TextBox ID="dt_quotedate" runat="server" /></p>
<p>数量 <asp:TextBox ID="quantity" runat="server" /><asp:RequiredFieldValidator ID="xx" runat="server" ControlToValidate="quantity" Display="Dynamic" ErrorMessage="*" />
<asp:DropDownList ID="ddl_piece" runat="server" /> 税率 <asp:TextBox ID="tax" runat="server" Text="0" /></p>
<p>管理费率% <asp:TextBox ID="mgrrate" runat="server" /> 利润费率% <asp:TextBox ID="profitrate" runat="server" /> 调整费率% <asp:TextBox ID="adjustrate" runat="server" />
工时费用 <asp:TextBox ID="workprice" runat="server" /> 工时 <asp:TextBox ID="workhour" runat="server" Text="0" /> 模具费 <asp:TextBox ID="toolingcost" runat="server" Text="0" /></p>
<p>备注 <asp:TextBox ID="note" runat="server" TextMode="MultiLine" /></p>
</asp:Panel>
<asp:PlaceHolder ID="ph_read" runat="server"><p>填写BOM ID后读取BOM</p></asp:PlaceHolder>
<asp:Button ID="btn_read" runat="server" Text="读取BOM" CssClass="layui-btn" CausesValidation="false" OnClick="btn_read_Click" />
<asp:PlaceHolder ID="ph_child" runat="server" Visible="false">
<asp:GridView ID="gv_items" runat="server" CssClass="layui-table" AutoGenerateColumns="false">
<Columns><asp:BoundField DataField="mcode" HeaderText="编码" /><asp:BoundField DataField="mname" HeaderText="名称" /><asp:BoundField DataField="spec" HeaderText="规格" />
<asp:BoundField DataField="num" HeaderText="数量" /><asp:BoundField DataField="unit" HeaderText="单位" /><asp:BoundField DataField="supplyname" HeaderText="供应商" />
<asp:BoundField DataField="price" HeaderText="价格" /><asp:BoundField DataField="currency" HeaderText="货币" /><asp:BoundField DataField="leadtime" HeaderText="交货期" /></Columns>
</asp:GridView></asp:PlaceHolder>
<asp:Button ID="btn_save" runat="server" Text="保存" CssClass="layui-btn" Visible="false" OnClick="btn_save_Click" />
</asp:Content>
