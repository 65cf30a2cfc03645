namespace quote.Admin
{
    public partial class ExcelTemplate_Export
    {
        protected global::System.Web.UI.WebControls.Button Button1;
    }
}
