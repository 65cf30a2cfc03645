namespace ellera.ellera
{
    public partial class goods_addedit
    {
        protected global::System.Web.UI.WebControls.Panel pnl_rotate;
        protected global::System.Web.UI.WebControls.TextBox guid;
        protected global::System.Web.UI.WebControls.TextBox appname;
        protected global::System.Web.UI.WebControls.TextBox appdept;
        protected global::System.Web.UI.WebControls.TextBox appuid;
        protected global::System.Web.UI.WebControls.TextBox productcode;
        protected global::System.Web.UI.WebControls.TextBox productname;
        protected global::System.Web.UI.WebControls.TextBox revision;
        protected global::System.Web.UI.WebControls.TextBox fm;
        protected global::System.Web.UI.WebControls.TextBox designname;
        protected global::System.Web.UI.WebControls.TextBox designdate;
        protected global::System.Web.UI.WebControls.DropDownList catid;
        protected global::System.Web.UI.WebControls.TextBox customercode;
        protected global::System.Web.UI.WebControls.TextBox customername;
        protected global::System.Web.UI.WebControls.TextBox spec;
        protected global::System.Web.UI.WebControls.TextBox note;
        protected global::System.Web.UI.WebControls.PlaceHolder ph_add;
        protected global::System.Web.UI.WebControls.PlaceHolder ph_edit;
        protected global::System.Web.UI.WebControls.PlaceHolder ph_restore;
    }
}
