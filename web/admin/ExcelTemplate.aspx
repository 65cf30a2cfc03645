<%@ Page Title="Excel 模板" Language="C#" MasterPageFile="Admin.Master" AutoEventWireup="true" Inherits="quote.Admin.ExcelTemplate" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<asp:UpdatePanel ID="up1" runat="server"><ContentTemplate>
模板名称 <asp:TextBox ID="txt_excelname" runat="server" />
<asp:RequiredFieldValidator ID="rf1" runat="server" ControlToValidate="txt_excelname" Display="Dynamic" ErrorMessage="请输入模板名称" />
数据表 <asp:DropDownList ID="ddl_tblname" runat="server" />
<asp:Button ID="txt_add" runat="server" Text="添加" OnClick="txt_add_Click" CssClass="layui-btn" />
<asp:GridView ID="GridView1" runat="server" DataSourceID="SqlDataSource1" DataKeyNames="id" AutoGenerateColumns="false" CssClass="layui-table">
<Columns>
<asp:BoundField DataField="id" HeaderText="编号" />
<asp:BoundField DataField="excelname" HeaderText="模板名称" />
<asp:BoundField DataField="tblname" HeaderText="数据表" />
<asp:TemplateField><ItemTemplate><a class="pop" href="exceltemplate_detail.aspx?id=<%# Eval("id") %>">设置列</a>
<a class="pop" href="ExcelTemplate_Export.aspx?tbl=<%# Server.UrlEncode(Eval("tblname").ToString()) %>">导出</a></ItemTemplate></asp:TemplateField>
<asp:CommandField ShowDeleteButton="true" DeleteText="删除" />
</Columns>
</asp:GridView>
</ContentTemplate></asp:UpdatePanel>
<asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:connectionString %>"
SelectCommand="select * from excelTemplate order by id desc"
DeleteCommand="delete from excelTemplate_Detail where excelid=@id; delete from excelTemplate where id=@id">
<DeleteParameters><asp:Parameter Name="id" Type="Int32" /></DeleteParameters></asp:SqlDataSource>
</asp:Content>
