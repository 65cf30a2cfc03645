<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="basic.Master" Inherits="ellera.ellera.query_supply_by_code" Title="供应商价格" %>
<asp:Content ContentPlaceHolderID="body" runat="server"><asp:Label ID="lbl_result" runat="server" /></asp:Content>
