namespace ellera.ellera.cale
{
    public partial class cal_rate
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
