namespace ellera.ellera
{
    public partial class customer_addedit
    {
        protected global::System.Web.UI.WebControls.HiddenField hf_oldprice;
        protected global::System.Web.UI.WebControls.Panel pnl_rotate;
        protected global::System.Web.UI.WebControls.TextBox attachments;
        protected global::System.Web.UI.WebControls.TextBox customercode;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected global::System.Web.UI.WebControls.TextBox name;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator3;
        protected global::System.Web.UI.WebControls.TextBox city;
        protected global::System.Web.UI.WebControls.TextBox country;
        protected global::System.Web.UI.WebControls.TextBox address;
        protected global::System.Web.UI.WebControls.TextBox contactname;
        protected global::System.Web.UI.WebControls.TextBox contacttel;
        protected global::System.Web.UI.WebControls.TextBox contactemail;
        protected global::System.Web.UI.WebControls.TextBox bankaccount;
        protected global::System.Web.UI.WebControls.TextBox paytype;
        protected global::System.Web.UI.WebControls.TextBox note;
        protected global::System.Web.UI.WebControls.Button btn_add;
        protected global::System.Web.UI.WebControls.Button edit;
        protected global::System.Web.UI.WebControls.Button delete;
    }
}
