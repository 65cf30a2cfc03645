<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="basic.Master" Inherits="ellera.ellera.query_supply_by_code" Title="供应商价格" %>
<asp:Content ContentPlaceHolderID="head" runat="server"><style>.table{border-collapse:collapse;margin:10px}.table-bordered th,.table-bordered td{border:1px solid #e2e2e2;padding:6px 10px}.table-bordered th{background:#fafafa;text-align:left}.table-hover tr:hover td{background:#f8f8f8}</style></asp:Content>
<asp:Content ContentPlaceHolderID="body" runat="server"><asp:Label ID="lbl_result" runat="server" /></asp:Content>
