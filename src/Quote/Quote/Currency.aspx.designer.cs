namespace Quote.Quote
{
    public partial class Currency
    {
        protected global::System.Web.UI.UpdatePanel up1;
        protected global::System.Web.UI.WebControls.TextBox txt_cat;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rf1;
        protected global::System.Web.UI.WebControls.TextBox txt_rate;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected global::System.Web.UI.WebControls.Button txt_add;
        protected global::System.Web.UI.WebControls.GridView GridView1;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
    }
}
