namespace helpdesk.helpdesk
{
    public partial class Export_Data
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.HiddenField hf_sql;
        protected global::System.Web.UI.WebControls.Label lbl_title;
        protected global::System.Web.UI.WebControls.Button Button1;
        protected global::System.Web.UI.WebControls.Button Button2;
    }
}
