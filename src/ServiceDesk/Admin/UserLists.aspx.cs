/*
 * Lists users in a paged, filterable ListView backed by SqlDataSource1. Requests with
 * t=setisenable are handled as a short call that sets isenable for one uid and ends the response
 * at once. Other requests fill the department filter on first load, reset to page one on search,
 * delete checked users, and show the total count.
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

namespace ServiceDesk.Admin
{
    public class UserLists : System.Web.UI.Page
    {
        protected UpdatePanel pn1;
        protected TextBox txt_id;
        protected TextBox txt_username;
        protected TextBox txt_email;
        protected TextBox txt_tel;
        protected DropDownList ddl_dept;
        protected Button lb_search;
        protected Label lbl_total;
        protected Button btn_del;
        protected UpdatePanel UpdatePanel1;
        protected ListView lv_lists;
        protected DataPager DataPager1;
        protected SqlDataSource SqlDataSource1;

        protected void Page_Load(object sender, EventArgs e)
        {


            if (Request["t"] == "setisenable")
            {
                // A missing isenable or uid becomes DBNull, so the update runs with NULL rather
                // than failing while the parameters are built.
                SqlParameter[] ps = new SqlParameter[] {
                   new SqlParameter("@isenable", (object)Request["isenable"] ?? DBNull.Value),
                   new SqlParameter("@uid", (object)Request["uid"] ?? DBNull.Value)
                };
                DBHelper.Instance.ExeNonquery(" update users_users set isenable=@isenable where uid=@uid", ps);
                // Response.End stops the page here, so this call renders no HTML.
                Response.End();
            }

            
            if (!Page.IsPostBack)
            {
                // The department list is bound only once, and view state keeps its items and
                // selection across postbacks.
                UsersHelper.BindDept(ddl_dept, true);

            }

            if (Page.IsPostBack)
            {
                ScriptManager.RegisterStartupScript(Page, typeof(Page), "re_render", " chkAll(); reRender(); fixPop();", true);
            }
        }
        protected void btn_del_Click(object sender, EventArgs e)
        {
            // Only integer-parsable ids go into the IN list, and an empty result skips the delete.
            string ids = string.Join(",", (Request["hf_ids"] ?? "").Split(',').Select(s => s.Trim()).Where(s => { int n; return int.TryParse(s, out n); }));
            string sql = " delete from users_users where uid in (" + ids + ") ";
            if (ids != "") DBHelper.Instance.ExeNonquery(sql);
            lv_lists.DataBind();
        }
        protected void lb_search_Click(object sender, EventArgs e)
        {
            // Moves to the first row and rebinds, so a new filter is not shown starting from the
            // old page.
            DataPager1.SetPageProperties(0, DataPager1.PageSize, true);
        }
        protected void SqlDataSource1_Selected(object sender, SqlDataSourceStatusEventArgs e)
        {
            // Shows the AffectedRows count that the data source reports for its select.
            lbl_total.Text = e.AffectedRows.ToString();
        }


    }
}
