namespace ellera.ellera
{
    public partial class quote_edit
    {
        protected global::System.Web.UI.WebControls.Panel pnl_rotate;
        protected global::System.Web.UI.WebControls.TextBox quotecode;
        protected global::System.Web.UI.WebControls.TextBox quotename;
        protected global::System.Web.UI.WebControls.TextBox revision;
        protected global::System.Web.UI.WebControls.TextBox opname;
        protected global::System.Web.UI.WebControls.TextBox bomid;
        protected global::System.Web.UI.WebControls.TextBox productcode;
        protected global::System.Web.UI.WebControls.TextBox productname;
        protected global::System.Web.UI.WebControls.TextBox bomrevision;
        protected global::System.Web.UI.WebControls.TextBox customercode;
        protected global::System.Web.UI.WebControls.TextBox customername;
        protected global::System.Web.UI.WebControls.TextBox sellname;
        protected global::System.Web.UI.WebControls.TextBox dt_quotedate;
        protected global::System.Web.UI.WebControls.TextBox quantity;
        protected global::System.Web.UI.WebControls.DropDownList ddl_piece;
        protected global::System.Web.UI.WebControls.TextBox toolingcost;
        protected global::System.Web.UI.WebControls.TextBox workhour;
        protected global::System.Web.UI.WebControls.TextBox workprice;
        protected global::System.Web.UI.WebControls.TextBox mgrrate;
        protected global::System.Web.UI.WebControls.TextBox profitrate;
        protected global::System.Web.UI.WebControls.TextBox adjustrate;
        protected global::System.Web.UI.WebControls.TextBox materialfee;
        protected global::System.Web.UI.WebControls.TextBox workfee;
        protected global::System.Web.UI.WebControls.TextBox mgrfee;
        protected global::System.Web.UI.WebControls.TextBox profitfee;
        protected global::System.Web.UI.WebControls.TextBox adjustfee;
        protected global::System.Web.UI.WebControls.TextBox price;
        protected global::System.Web.UI.WebControls.Label lbl_tip;
        protected global::System.Web.UI.WebControls.HiddenField hf_itemprice;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.GridView gv_items;
        protected global::System.Web.UI.WebControls.SqlDataSource sds;
        protected global::System.Web.UI.WebControls.Button btn_save;
        protected global::System.Web.UI.WebControls.Button delete;
    }
}
