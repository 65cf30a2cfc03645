namespace quote.quote
{
    public partial class quote_print
    {
        protected global::System.Web.UI.WebControls.Literal quotetitle;
        protected global::System.Web.UI.WebControls.Label lt_intro;
        protected global::System.Web.UI.WebControls.Repeater rpt_list;
        protected global::System.Web.UI.WebControls.Label materialfee;
        protected global::System.Web.UI.WebControls.Label workfee;
        protected global::System.Web.UI.WebControls.Label mgrfee;
        protected global::System.Web.UI.WebControls.Label profitfee;
        protected global::System.Web.UI.WebControls.Label adjustfee;
        protected global::System.Web.UI.WebControls.Label toolingcost;
        protected global::System.Web.UI.WebControls.Label total;
        protected global::System.Web.UI.WebControls.Literal note;
    }
}
