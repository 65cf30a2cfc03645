<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="Quote.Master" Inherits="bid.bid.NextStep" Title="提交审批" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<asp:HiddenField ID="hf_uid" runat="server" />
<p>一审 <asp:DropDownList ID="ddl_audit1" runat="server" AppendDataBoundItems="true" lay-ignore=""><asp:ListItem Value="0">不需要</asp:ListItem></asp:DropDownList></p>
<p>二审 <asp:DropDownList ID="ddl_audit2" runat="server" AppendDataBoundItems="true" lay-ignore=""><asp:ListItem Value="0">不需要</asp:ListItem></asp:DropDownList></p>
<p>说明 <asp:TextBox ID="txt_msg" runat="server" TextMode="MultiLine" /></p>
<asp:Button ID="btn_submit" runat="server" Text="提交" CssClass="layui-btn" OnClick="btn_submit_Click" />
</asp:Content>
