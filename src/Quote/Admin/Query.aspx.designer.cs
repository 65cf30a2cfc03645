namespace Quote.Admin
{
    public partial class Query
    {
        protected global::System.Web.UI.WebControls.TextBox productcode;
        protected global::System.Web.UI.WebControls.TextBox productname;
        protected global::System.Web.UI.WebControls.TextBox designname;
        protected global::System.Web.UI.WebControls.TextBox quotecode;
        protected global::System.Web.UI.WebControls.TextBox quotename;
        protected global::System.Web.UI.WebControls.TextBox sellname;
        protected global::System.Web.UI.WebControls.TextBox customercode;
        protected global::System.Web.UI.WebControls.TextBox customername;
        protected global::System.Web.UI.WebControls.Button btn_search;
        protected global::System.Web.UI.WebControls.Label lbl_total;
        protected global::System.Web.UI.WebControls.ListView lv_lists;
        protected global::System.Web.UI.WebControls.DataPager DataPager1;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
    }
}
