namespace Quote.Quote
{
    public partial class R
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
