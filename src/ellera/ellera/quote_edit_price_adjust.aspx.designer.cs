namespace ellera.ellera
{
    public partial class quote_edit_price_adjust
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Repeater rpt_items;
        protected global::System.Web.UI.WebControls.SqlDataSource sds;
    }
}
