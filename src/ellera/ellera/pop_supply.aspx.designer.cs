namespace ellera.ellera
{
    public partial class pop_supply
    {
        protected global::System.Web.UI.WebControls.TextBox txt_key;
    }
}
