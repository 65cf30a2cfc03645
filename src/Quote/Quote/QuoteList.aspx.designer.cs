namespace Quote.Quote
{
    public partial class Quote_List
    {
        protected global::System.Web.UI.WebControls.TextBox txt_id;
        protected global::System.Web.UI.WebControls.TextBox txt_quotecode;
        protected global::System.Web.UI.WebControls.TextBox txt_productname;
        protected global::System.Web.UI.WebControls.TextBox txt_customername;
        protected global::System.Web.UI.WebControls.TextBox txt_sellname;
        protected global::System.Web.UI.WebControls.DropDownList ddl_status;
        protected global::System.Web.UI.WebControls.Button lb_search;
        protected global::System.Web.UI.WebControls.ListView lv_lists;
        protected global::System.Web.UI.WebControls.DataPager DataPager1;
    }
}
