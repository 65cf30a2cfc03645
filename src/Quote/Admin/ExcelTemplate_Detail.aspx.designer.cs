namespace quote.Admin
{
    public partial class ExcelTemplate_Detail
    {
        protected global::System.Web.UI.WebControls.Repeater rpt_cols;
        protected global::System.Web.UI.WebControls.Button btn_save;
        protected global::System.Web.UI.WebControls.Button Button1;
    }
}
