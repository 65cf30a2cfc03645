namespace edoc.edoc
{
    public partial class CategoryTree_Action
    {
        protected global::System.Web.UI.WebControls.Panel pnl_new;
        protected global::System.Web.UI.WebControls.Label lbl_parent;
        protected global::System.Web.UI.WebControls.TextBox txt_foldername;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected global::System.Web.UI.WebControls.Button btn_new;
        protected global::System.Web.UI.WebControls.Panel pnl_edit;
        protected global::System.Web.UI.WebControls.Label lbl_foldername2;
        protected global::System.Web.UI.WebControls.TextBox txt_newfoldername2;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
        protected global::System.Web.UI.WebControls.Button btn_edit;
        protected global::System.Web.UI.WebControls.Panel pnl_info;
        protected global::System.Web.UI.WebControls.TextBox txt_catcode;
        protected global::System.Web.UI.WebControls.PlaceHolder ph_role;
        protected global::System.Web.UI.WebControls.Label lbl_roles;
        protected global::System.Web.UI.WebControls.Panel pnl_del;
        protected global::System.Web.UI.WebControls.TextBox lbl_foldername;
        protected global::System.Web.UI.WebControls.Button btn_del;
        protected global::System.Web.UI.WebControls.Panel pnl_move;
        protected global::System.Web.UI.WebControls.Label lbl_foldername3;
        protected global::System.Web.UI.WebControls.DropDownList ddl_parentname;
        protected global::System.Web.UI.WebControls.Button btn_move;
    }
}
