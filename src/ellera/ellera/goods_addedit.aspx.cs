/*
 * Form for a purchase_bom record that also answers t=getchild requests with that record's
 * purchase_bom_items rows as JSON. On the first load it fills the catid dropdown from the bom
 * category tree. It then either prefills a new record with the current user, a new guid and
 * today's date, or restores an existing record into pnl_rotate and shows the edit and restore
 * sections.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Newtonsoft.Json;
using ellera.ellera;

namespace ellera.ellera
{
    public partial class goods_addedit : System.Web.UI.Page
    {
        public string id = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            id = Request.QueryString["id"];

            if (Request["t"] == "getchild")
            {
                try
                {

                    // Response.End throws ThreadAbortException, so the JSON is written in the
                    // catch. The abort ends the request once the catch exits, so the form code
                    // below never runs for this request.
                    Response.End();

                }
                catch
                {

                    // id comes from the query string, so a missing or non-numeric id makes
                    // int.Parse throw here.
                    var sql1 = "select * from purchase_bom_items where bomid=" + int.Parse(id);

                    DataSet ds2 = DBHelper.Instance.ExeDataSet(sql1);

                    string json = JsonHelper.DataTableToJson(ds2.Tables[0]);

                    Response.Write(json);

                    return;
                }
            }

            if (!this.IsPostBack)
            {

                DataSet ds = PageTreeHelper.GetPageTreeData("bom");
                PageTreeHelper.CreateLevelDropDown(this.catid, ds.Tables[0]);

                // An empty id means a new record. The user fields and the date are prefilled here,
                // not by the restore path.
                if (string.IsNullOrEmpty(id))
                {
                    designname.Text = appname.Text = UserHelper.GetUserName;
                    appdept.Text = UserHelper.GetDeptname;
                    appuid.Text = UserHelper.GetUserId.ToString();
                    guid.Text = Guid.NewGuid().ToString();

                    designdate.Text = DateTime.Now.ToString("yyyy-MM-dd");

                    ph_add.Visible = true;
                }
                else
                {
                    Restore(id);
                    ph_edit.Visible = true;
                    ph_restore.Visible = true;

                }

            }
        }

        public void Restore(string id)
        {
            ORMHelper.Restore(pnl_rotate, Int32.Parse(id), "purchase_bom", "id");

            // Runs after ORMHelper has filled the panel, so the stored date text is reformatted by
            // DtHelper.FormatDt.
            designdate.Text = DtHelper.FormatDt(designdate.Text);
        }
    
    }
}
