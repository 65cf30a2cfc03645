<%@ Page Title="关于" Language="C#" MasterPageFile="Admin.Master" AutoEventWireup="true" Inherits="Dotnet.Admin.About_Intro" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div class="layui-card"><div class="layui-card-header">关于</div><div class="layui-card-body">采购报价系统: 物料、供应商、客户、BOM 与报价管理。</div></div>
</asp:Content>
