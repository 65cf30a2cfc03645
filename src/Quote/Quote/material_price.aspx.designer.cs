namespace Quote.Quote
{
    public partial class material_price
    {
        protected global::System.Web.UI.WebControls.Panel pnl_rotate;
        protected global::System.Web.UI.WebControls.TextBox proid;
        protected global::System.Web.UI.WebControls.TextBox sname;
        protected global::System.Web.UI.WebControls.TextBox scode;
        protected global::System.Web.UI.WebControls.TextBox leadtime;
        protected global::System.Web.UI.WebControls.TextBox price;
        protected global::System.Web.UI.WebControls.DropDownList ddl_currency;
        protected global::System.Web.UI.WebControls.TextBox minnum;
        protected global::System.Web.UI.WebControls.TextBox maxnum;
        protected global::System.Web.UI.WebControls.TextBox dt_pricedatefrom;
        protected global::System.Web.UI.WebControls.TextBox dt_pricedateto;
        protected global::System.Web.UI.WebControls.DropDownList ddl_shipmethod;
        protected global::System.Web.UI.WebControls.TextBox note;
        protected global::System.Web.UI.WebControls.Button btn_add;
        protected global::System.Web.UI.WebControls.GridView GridView1;
    }
}
