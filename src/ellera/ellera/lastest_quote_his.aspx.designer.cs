namespace ellera.ellera
{
    public partial class lastest_quote_his
    {
        protected global::System.Web.UI.WebControls.GridView gv;
    }
}
