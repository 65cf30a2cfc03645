namespace ellera.ellera
{
    public partial class pop_customer
    {
        protected global::System.Web.UI.WebControls.TextBox txt_key;
    }
}
