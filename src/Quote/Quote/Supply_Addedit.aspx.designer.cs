namespace Quote.Quote
{
    public partial class Supply_Addedit
    {
        protected global::System.Web.UI.WebControls.Panel pnl_rotate;
        protected global::System.Web.UI.WebControls.TextBox supplycode;
        protected global::System.Web.UI.WebControls.TextBox supplyname;
        protected global::System.Web.UI.WebControls.TextBox contactname;
        protected global::System.Web.UI.WebControls.TextBox mobile;
        protected global::System.Web.UI.WebControls.TextBox email;
        protected global::System.Web.UI.WebControls.TextBox tel;
        protected global::System.Web.UI.WebControls.TextBox fax;
        protected global::System.Web.UI.WebControls.TextBox purchaseuser;
        protected global::System.Web.UI.WebControls.TextBox website;
        protected global::System.Web.UI.WebControls.TextBox incoterm;
        protected global::System.Web.UI.WebControls.TextBox groupname;
        protected global::System.Web.UI.WebControls.TextBox paycircle;
        protected global::System.Web.UI.WebControls.TextBox bankusername;
        protected global::System.Web.UI.WebControls.TextBox banknum;
        protected global::System.Web.UI.WebControls.TextBox payment;
        protected global::System.Web.UI.WebControls.TextBox invoicetype;
        protected global::System.Web.UI.WebControls.TextBox taxrate;
        protected global::System.Web.UI.WebControls.TextBox address;
        protected global::System.Web.UI.WebControls.TextBox levels;
        protected global::System.Web.UI.WebControls.TextBox tags;
        protected global::System.Web.UI.WebControls.TextBox note;
        protected global::System.Web.UI.WebControls.Button btn_add;
        protected global::System.Web.UI.WebControls.Button edit;
        protected global::System.Web.UI.WebControls.Button delete;
    }
}
