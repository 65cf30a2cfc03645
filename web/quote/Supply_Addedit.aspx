<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="basic.Master" Inherits="Quote.Quote.Supply_Addedit" Title="供应商" ClientIDMode="Static" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<asp:Panel ID="pnl_rotate" runat="server" CssClass="layui-form">
<p>商户编号VNR <asp:TextBox ID="supplycode" runat="server" /></p>
<p>供应商名称 <asp:TextBox ID="supplyname" runat="server" /></p>
<p>供应商联系人 <asp:TextBox ID="contactname" runat="server" /></p>
<p>联系手机 <asp:TextBox ID="mobile" runat="server" /></p>
<p>联系邮件 <asp:TextBox ID="email" runat="server" /></p>
<p>固定电话 <asp:TextBox ID="tel" runat="server" /></p>
<p>商户传真 <asp:TextBox ID="fax" runat="server" /></p>
<p>公司采购人 <asp:TextBox ID="purchaseuser" runat="server" /></p>
<p>商户网站 <asp:TextBox ID="website" runat="server" /></p>
<p>商务术语incoterm <asp:TextBox ID="incoterm" runat="server" /></p>
<p>所属分组 <asp:TextBox ID="groupname" runat="server" /></p>
<p>账期 <asp:TextBox ID="paycircle" runat="server" /></p>
<p>银行名称 <asp:TextBox ID="bankusername" runat="server" /></p>
<p>银行账号 <asp:TextBox ID="banknum" runat="server" /></p>
<p>付款方式 <asp:TextBox ID="payment" runat="server" /></p>
<p>发票类型 <asp:TextBox ID="invoicetype" runat="server" /></p>
<p>税率 <asp:TextBox ID="taxrate" runat="server" /></p>
<p>商户地址 <asp:TextBox ID="address" runat="server" /></p>
<p>等级 <asp:TextBox ID="levels" runat="server" /></p>
<p>标签 <asp:TextBox ID="tags" runat="server" /></p>
<p>商户备注 <asp:TextBox ID="note" runat="server" TextMode="MultiLine" /></p>
</asp:Panel>
<asp:Button ID="btn_add" runat="server" Text="添加" CssClass="layui-btn" OnClick="btn_add_Click" />
<asp:Button ID="edit" runat="server" Text="保存" CssClass="layui-btn" OnClick="edit_Click" />
<asp:Button ID="delete" runat="server" Text="删除" CssClass="layui-btn layui-btn-danger" OnClick="delete_Click" OnClientClick="return confirm('确定删除?')" />
</asp:Content>
