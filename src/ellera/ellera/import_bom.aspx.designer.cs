namespace ellera.ellera
{
    public partial class import_bom
    {
        protected global::System.Web.UI.WebControls.FileUpload f;
        protected global::System.Web.UI.WebControls.Button btn_upload;
        protected global::System.Web.UI.WebControls.HiddenField hf_guid;
        protected global::System.Web.UI.WebControls.GridView gv_overtimelist;
        protected global::System.Web.UI.WebControls.Button btn_import;
    }
}
