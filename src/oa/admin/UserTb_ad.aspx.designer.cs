namespace oa.admin
{
    public partial class UserTb_ad
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label lbl_result;
    }
}
