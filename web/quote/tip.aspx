<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="basic.Master" Inherits="quote.quote.tip" Title="说明" %>
<asp:Content ContentPlaceHolderID="body" runat="server">
<ul><li>物料费 = ∑ 数量 × 价格 × 汇率</li><li>工时费 = 工时 × 工时费用</li><li>管理费、利润、调整费 = (物料费 + 工时费) × 费率 / 100</li>
<li>价格 = (物料费 + 工时费) × (100 + 管理费率 + 利润费率 + 调整费率) / 100 + 模具费</li></ul>
</asp:Content>
