/*
 * Customer list served by SqlDataSource1. Search resets paging, the Selected handler shows the row
 * count, and the delete button removes the checked customers.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

namespace Quote.Quote
{
    public partial class Customer_List : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

            if (Page.IsPostBack)
            {
                // After each postback, chkAll() and reRender() are registered to run on the
                // client.
                ScriptManager.RegisterStartupScript(this.Page, typeof(Page), "re_render", " chkAll(); reRender(); ", true);
            }

        }

        protected void btn_del_Click(object sender, EventArgs e)
        {

            // hf_ids arrives as a comma list. Non-integer parts are dropped, and an empty result
            // becomes "0" so the IN list stays well-formed.
            string ids = string.Join(",", (Request["hf_ids"] ?? "").Split(',').Select(x => x.Trim()).Where(x => { int n; return int.TryParse(x, out n); }));
            if (ids == "")
            {
                ids = "0";
            }
            string sql = " delete from purchase_customer where id in (" + ids + ") ";
            DBHelper.Instance.ExeNonquery(sql);
            // Rebinding makes the deleted rows disappear from the list.
            lv_lists.DataBind();
        }

        protected void lb_search_Click(object sender, EventArgs e)
        {
            DataPager1.SetPageProperties(0, DataPager1.PageSize, true);
        }

        protected void SqlDataSource1_Selected(object sender, SqlDataSourceStatusEventArgs e)
        {
            lbl_total.Text = e.AffectedRows.ToString();
        }
    }
}
