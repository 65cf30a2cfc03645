namespace Quote.Quote
{
    public partial class Tags
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.TextBox txt_tagname;
        protected global::System.Web.UI.HtmlControls.HtmlInputText color;
        protected global::System.Web.UI.WebControls.Button btn_add;
        protected global::System.Web.UI.WebControls.Repeater rpt_tags;
    }
}
