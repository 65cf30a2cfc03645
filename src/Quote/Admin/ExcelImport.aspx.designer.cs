namespace quote.Admin
{
    public partial class ExcelImport
    {
        protected global::System.Web.UI.WebControls.Label lbl_exceltemplate;
        protected global::System.Web.UI.WebControls.FileUpload FileUpload1;
        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox cb_del;
        protected global::System.Web.UI.WebControls.Button Button1;
    }
}
