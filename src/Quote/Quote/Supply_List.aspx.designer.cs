namespace Quote.Quote
{
    public partial class Supply_List
    {
        protected global::System.Web.UI.UpdatePanel pn1;
        protected global::System.Web.UI.WebControls.TextBox txt_supplycode;
        protected global::System.Web.UI.WebControls.TextBox txt_supplyname;
        protected global::System.Web.UI.WebControls.TextBox txt_contactname;
        protected global::System.Web.UI.WebControls.TextBox txt_mobile;
        protected global::System.Web.UI.WebControls.DropDownList ddl_levels;
        protected global::System.Web.UI.WebControls.TextBox txt_tags;
        protected global::System.Web.UI.WebControls.Button lb_search;
        protected global::System.Web.UI.WebControls.Button btn_del;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.Label lbl_total;
        protected global::System.Web.UI.WebControls.ListView lv_lists;
        protected global::System.Web.UI.WebControls.DataPager DataPager1;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
    }
}
