namespace ellera.ellera
{
    public partial class quote_add
    {
        protected global::System.Web.UI.WebControls.Panel pnl_rotate;
        protected global::System.Web.UI.WebControls.TextBox appname;
        protected global::System.Web.UI.WebControls.TextBox appuid;
        protected global::System.Web.UI.WebControls.TextBox guid;
        protected global::System.Web.UI.WebControls.TextBox quotecode;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator req2;
        protected global::System.Web.UI.WebControls.TextBox quotename;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected global::System.Web.UI.WebControls.TextBox revision;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
        protected global::System.Web.UI.WebControls.TextBox bomid;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator fr;
        protected global::System.Web.UI.WebControls.TextBox productcode;
        protected global::System.Web.UI.WebControls.TextBox productname;
        protected global::System.Web.UI.WebControls.TextBox bomrevision;
        protected global::System.Web.UI.WebControls.TextBox customercode;
        protected global::System.Web.UI.WebControls.TextBox customername;
        protected global::System.Web.UI.WebControls.TextBox sellname;
        protected global::System.Web.UI.WebControls.TextBox dt_quotedate;
        protected global::System.Web.UI.WebControls.TextBox quantity;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator xx;
        protected global::System.Web.UI.WebControls.DropDownList ddl_piece;
        protected global::System.Web.UI.WebControls.TextBox tax;
        protected global::System.Web.UI.WebControls.TextBox mgrrate;
        protected global::System.Web.UI.WebControls.TextBox profitrate;
        protected global::System.Web.UI.WebControls.TextBox adjustrate;
        protected global::System.Web.UI.WebControls.TextBox workprice;
        protected global::System.Web.UI.WebControls.TextBox workhour;
        protected global::System.Web.UI.WebControls.TextBox toolingcost;
        protected global::System.Web.UI.WebControls.TextBox note;
        protected global::System.Web.UI.WebControls.PlaceHolder ph_read;
        protected global::System.Web.UI.WebControls.Button btn_read;
        protected global::System.Web.UI.WebControls.PlaceHolder ph_child;
        protected global::System.Web.UI.WebControls.GridView gv_items;
        protected global::System.Web.UI.WebControls.Button btn_save;
    }
}
