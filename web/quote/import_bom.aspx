<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="basic.Master" Inherits="ellera.ellera.import_bom" Title="导入BOM" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<p>Excel(.xlsx): level, find number, quantity, reference designator, item, revision, description, uom, mpn, manufacturer</p>
<p><asp:FileUpload ID="f" runat="server" /> <asp:Button ID="btn_upload" runat="server" Text="上传" CssClass="layui-btn" OnClick="btn_upload_click" /></p>
<asp:HiddenField ID="hf_guid" runat="server" />
<asp:GridView ID="gv_overtimelist" runat="server" CssClass="layui-table" AutoGenerateColumns="false">
<Columns><asp:BoundField DataField="ItemCode" HeaderText="物料编码" /><asp:BoundField DataField="ItemName" HeaderText="名称" /><asp:BoundField DataField="Levels" HeaderText="Level" />
<asp:BoundField DataField="FindNumber" HeaderText="Find" /><asp:BoundField DataField="Quantity" HeaderText="数量" /><asp:BoundField DataField="ReferenceDesignator" HeaderText="Reference" />
<asp:BoundField DataField="Revision" HeaderText="版本" /><asp:BoundField DataField="UOM" HeaderText="UOM" /><asp:BoundField DataField="MPN" HeaderText="MPN" /><asp:BoundField DataField="Manufacturer" HeaderText="制造商" />
<asp:TemplateField HeaderText="物料库"><ItemTemplate><%# Eval("db_itemid") is DBNull ? "新物料" : "<a class=\"pop\" href=\"query_supply_by_code.aspx?mid=" + Eval("db_itemid") + "\" title=\"供应商价格\">已有</a>" %></ItemTemplate></asp:TemplateField></Columns>
</asp:GridView>
<asp:Button ID="btn_import" runat="server" Text="导入" CssClass="layui-btn" OnClick="btn_import_Click" />
</asp:Content>
