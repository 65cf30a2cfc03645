namespace video.admin
{
    public partial class CategoryTree
    {
        protected global::System.Web.UI.WebControls.HiddenField hf_types;
    }
}
