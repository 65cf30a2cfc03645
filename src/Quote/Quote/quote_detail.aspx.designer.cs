namespace quote.quote
{
    public partial class quote_detail
    {
        protected global::System.Web.UI.WebControls.Panel pnl_rotate;
        protected global::System.Web.UI.WebControls.Label guid;
        protected global::System.Web.UI.WebControls.Label quotecode;
        protected global::System.Web.UI.WebControls.Label quotename;
        protected global::System.Web.UI.WebControls.Label revision;
        protected global::System.Web.UI.WebControls.Label opname;
        protected global::System.Web.UI.WebControls.Label bomid;
        protected global::System.Web.UI.WebControls.Label productcode;
        protected global::System.Web.UI.WebControls.Label productname;
        protected global::System.Web.UI.WebControls.Label bomrevision;
        protected global::System.Web.UI.WebControls.Label customercode;
        protected global::System.Web.UI.WebControls.Label customername;
        protected global::System.Web.UI.WebControls.Label sellname;
        protected global::System.Web.UI.WebControls.Label dt_quotedate;
        protected global::System.Web.UI.WebControls.Label quantity;
        protected global::System.Web.UI.WebControls.Label piece;
        protected global::System.Web.UI.WebControls.Label tax;
        protected global::System.Web.UI.WebControls.Label mgrrate;
        protected global::System.Web.UI.WebControls.Label profitrate;
        protected global::System.Web.UI.WebControls.Label adjustrate;
        protected global::System.Web.UI.WebControls.Label workprice;
        protected global::System.Web.UI.WebControls.Label workhour;
        protected global::System.Web.UI.WebControls.Label note;
        protected global::System.Web.UI.WebControls.Label materialfee;
        protected global::System.Web.UI.WebControls.Label workfee;
        protected global::System.Web.UI.WebControls.Label mgrfee;
        protected global::System.Web.UI.WebControls.Label profitfee;
        protected global::System.Web.UI.WebControls.Label adjustfee;
        protected global::System.Web.UI.WebControls.Label toolingcost;
        protected global::System.Web.UI.WebControls.Literal total;
        protected global::System.Web.UI.WebControls.GridView gv_items;
    }
}
