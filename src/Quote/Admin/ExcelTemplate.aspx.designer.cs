namespace quote.Admin
{
    public partial class ExcelTemplate
    {
        protected global::System.Web.UI.UpdatePanel up1;
        protected global::System.Web.UI.WebControls.TextBox txt_excelname;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rf1;
        protected global::System.Web.UI.WebControls.DropDownList ddl_tblname;
        protected global::System.Web.UI.WebControls.Button txt_add;
        protected global::System.Web.UI.WebControls.GridView GridView1;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
    }
}
