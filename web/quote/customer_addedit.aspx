<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="basic.Master" Inherits="ellera.ellera.customer_addedit" Title="客户" ClientIDMode="Static" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<asp:HiddenField ID="hf_oldprice" runat="server" />
<asp:Panel ID="pnl_rotate" runat="server" CssClass="layui-form">
<asp:TextBox ID="attachments" runat="server" style="display:none" />
<p>客户号 <asp:TextBox ID="customercode" runat="server" /><asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="customercode" ErrorMessage="必填" Display="Dynamic" /></p>
<p>名称 <asp:TextBox ID="name" runat="server" /><asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="name" ErrorMessage="必填" Display="Dynamic" /></p>
<p>城市 <asp:TextBox ID="city" runat="server" /></p>
<p>国家 <asp:TextBox ID="country" runat="server" /></p>
<p>地址 <asp:TextBox ID="address" runat="server" /></p>
<p>联系人 <asp:TextBox ID="contactname" runat="server" /></p>
<p>电话 <asp:TextBox ID="contacttel" runat="server" /></p>
<p>邮箱 <asp:TextBox ID="contactemail" runat="server" /></p>
<p>银行账号 <asp:TextBox ID="bankaccount" runat="server" /></p>
<p>付款方式 <asp:TextBox ID="paytype" runat="server" /></p>
<p>备注 <asp:TextBox ID="note" runat="server" TextMode="MultiLine" /></p>
</asp:Panel>
<asp:Button ID="btn_add" runat="server" Text="添加" CssClass="layui-btn" OnClick="btn_add_Click" />
<asp:Button ID="edit" runat="server" Text="保存" CssClass="layui-btn" OnClick="edit_Click" />
<asp:Button ID="delete" runat="server" Text="删除" CssClass="layui-btn layui-btn-danger" OnClick="delete_Click" CausesValidation="false" OnClientClick="return confirm('确定删除?')" />
</asp:Content>
