namespace Quote.Quote
{
    public partial class bom_quote_history
    {
        protected global::System.Web.UI.WebControls.Repeater rpt_lists;
    }
}
