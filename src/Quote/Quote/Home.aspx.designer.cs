namespace Quote.Quote
{
    public partial class Home
    {
        protected global::System.Web.UI.WebControls.Literal lt_bom;
        protected global::System.Web.UI.WebControls.Literal lt_quote;
        protected global::System.Web.UI.WebControls.Literal lt_material;
        protected global::System.Web.UI.WebControls.Literal lt_supply;
        protected global::System.Web.UI.WebControls.ListView lv_bom;
        protected global::System.Web.UI.WebControls.ListView lv_quote;
        protected global::System.Web.UI.WebControls.Image img_avtor;
        protected global::System.Web.UI.WebControls.Label lbl_userinfo;
        protected global::System.Web.UI.WebControls.Label lbl_dept;
    }
}
