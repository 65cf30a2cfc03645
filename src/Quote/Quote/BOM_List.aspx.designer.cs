namespace Quote.Quote
{
    public partial class Bom_List
    {
        protected global::System.Web.UI.WebControls.TextBox txt_id;
        protected global::System.Web.UI.WebControls.TextBox txt_productcode;
        protected global::System.Web.UI.WebControls.TextBox txt_productname;
        protected global::System.Web.UI.WebControls.TextBox txt_customername;
        protected global::System.Web.UI.WebControls.TextBox txt_designname;
        protected global::System.Web.UI.WebControls.DropDownList ddl_status;
        protected global::System.Web.UI.WebControls.Button lb_search;
        protected global::System.Web.UI.WebControls.ListView lv_lists;
        protected global::System.Web.UI.WebControls.DataPager DataPager1;
    }
}
