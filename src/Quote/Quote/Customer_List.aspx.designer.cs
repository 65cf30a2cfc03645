namespace Quote.Quote
{
    public partial class Customer_List
    {
        protected global::System.Web.UI.UpdatePanel pn1;
        protected global::System.Web.UI.WebControls.TextBox txt_customercode;
        protected global::System.Web.UI.WebControls.TextBox txt_name;
        protected global::System.Web.UI.WebControls.TextBox txt_address;
        protected global::System.Web.UI.WebControls.TextBox txt_contactname;
        protected global::System.Web.UI.WebControls.TextBox txt_contacttel;
        protected global::System.Web.UI.WebControls.TextBox txt_paytype;
        protected global::System.Web.UI.WebControls.Button lb_search;
        protected global::System.Web.UI.WebControls.Button btn_del;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.Label lbl_total;
        protected global::System.Web.UI.WebControls.ListView lv_lists;
        protected global::System.Web.UI.WebControls.DataPager DataPager1;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
    }
}
