namespace Quote.Quote
{
    public partial class Auditing_List
    {
        protected global::System.Web.UI.WebControls.DropDownList ddl_types;
        protected global::System.Web.UI.WebControls.ListView lv_list;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
    }
}
