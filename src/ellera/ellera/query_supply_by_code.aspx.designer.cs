namespace ellera.ellera
{
    public partial class query_supply_by_code
    {
        protected global::System.Web.UI.WebControls.Label lbl_result;
    }
}
