namespace ellera.ellera
{
    public partial class Pop_Bom
    {
        protected global::System.Web.UI.WebControls.TextBox txt_key;
    }
}
