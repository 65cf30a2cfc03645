namespace Quote.Quote
{
    public partial class redirect
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
