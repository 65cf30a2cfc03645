namespace quote.quote
{
    public partial class select_Product
    {
        protected global::System.Web.UI.WebControls.TextBox txt_key;
    }
}
