namespace Quote.Quote
{
    public partial class quote_history
    {
        protected global::System.Web.UI.WebControls.Repeater rpt_lists;
    }
}
