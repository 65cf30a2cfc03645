<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="basic.Master" Inherits="Quote.Quote.material_price" Title="物料价格" ClientIDMode="Static" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<asp:Panel ID="pnl_rotate" runat="server" CssClass="layui-form">
<asp:TextBox ID="proid" runat="server" style="display:none" />
供应商 <asp:TextBox ID="sname" runat="server" /> 编号 <asp:TextBox ID="scode" runat="server" />
交期 <asp:TextBox ID="leadtime" runat="server" /> 价格 <asp:TextBox ID="price" runat="server" />
币种 <asp:DropDownList ID="ddl_currency" runat="server" /><br />
最小量 <asp:TextBox ID="minnum" runat="server" Text="0" /> 最大量 <asp:TextBox ID="maxnum" runat="server" Text="0" />
有效期 <asp:TextBox ID="dt_pricedatefrom" runat="server" /> - <asp:TextBox ID="dt_pricedateto" runat="server" />
运输 <asp:DropDownList ID="ddl_shipmethod" runat="server" /> 备注 <asp:TextBox ID="note" runat="server" />
</asp:Panel>
<asp:Button ID="btn_add" runat="server" Text="添加供应商价格" CssClass="layui-btn" OnClick="btn_add_Click" />
<asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" CssClass="layui-table">
<Columns>
<asp:TemplateField HeaderText="默认"><ItemTemplate><%# Eval("isdefault").ToString() == "1" ? "默认" : "<a href=\"javascript:;\" onclick=\"$.get('material_price.aspx',{t:'setdefault',isdefault:0,id:" + Eval("id") + ",proid:" + Eval("proid") + "},function(){location.reload();})\">设为默认</a> <a href=\"javascript:;\" onclick=\"if(confirm('确定删除?'))$.get('material_price.aspx',{t:'del',id:" + Eval("id") + "},function(){location.reload();})\">删除</a>" %></ItemTemplate></asp:TemplateField>
<asp:BoundField DataField="sname" HeaderText="供应商" /><asp:BoundField DataField="scode" HeaderText="编号" />
<asp:BoundField DataField="price" HeaderText="价格" /><asp:BoundField DataField="currency" HeaderText="币种" />
<asp:BoundField DataField="minnum" HeaderText="最小量" /><asp:BoundField DataField="maxnum" HeaderText="最大量" />
<asp:BoundField DataField="leadtime" HeaderText="交期" /><asp:BoundField DataField="shipmethod" HeaderText="运输" />
<asp:BoundField DataField="pricedatefrom" HeaderText="起" DataFormatString="{0:yyyy-MM-dd}" /><asp:BoundField DataField="pricedateto" HeaderText="止" DataFormatString="{0:yyyy-MM-dd}" />
<asp:BoundField DataField="note" HeaderText="备注" />
</Columns>
</asp:GridView>
</asp:Content>
