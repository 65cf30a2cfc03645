namespace ellera.ellera
{
    public partial class quote_edit_supply
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.GridView gv_list;
        protected global::System.Web.UI.WebControls.SqlDataSource sds;
    }
}
