/*
 * Manages the users_roles list: add a role with a type, or delete checked roles. Every postback
 * first drops the "role" cache entry, then schedules the client re-render script for the refreshed
 * panel.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Data;

namespace ServiceDesk.Admin
{
    public class UserRoles : System.Web.UI.Page
    {
        protected UpdatePanel pnl1;
        protected TextBox txt_catname;
        protected RequiredFieldValidator RequiredFieldValidator1;
        protected TextBox txt_roletype;
        protected Button btn_save;
        protected Button btn_del;
        protected UpdatePanel pnl2;
        protected ListView lv_lists;
        protected SqlDataSource sds;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Page.IsPostBack)
            {
                Cache.Remove("role");
                ScriptManager.RegisterStartupScript(Page, typeof(Page), "re_render", " chkAll(); reRender(); ", true);
            }
        }
        protected void btn_save_Click(object sender, EventArgs e)
        {
            string catname = txt_catname.Text;
            string roletype = txt_roletype.Text;

            SqlParameter[] ps = new SqlParameter[] {
                   new SqlParameter("@catname", catname),
                   new SqlParameter("@roletype", roletype)
                };
            // The name box's text is stored as rolename.
            string sql = " insert into users_roles (rolename,roletype) values(@catname,@roletype); ";
            DBHelper.Instance.ExeNonquery(sql, ps);
            txt_catname.Text = "";
            lv_lists.DataBind();
        }
        protected void btn_del_Click(object sender, EventArgs e)
        {

            // Only integer-parsable ids are kept. Example: " 2,x,5" becomes "2,5", and nothing is
            // deleted if none remain.
            string ids = string.Join(",", (Request["hf_ids"] ?? "").Split(',').Select(s => s.Trim()).Where(s => { int n; return int.TryParse(s, out n); }));
            string sql = " delete from users_roles where id in (" + ids + ") ";
            if (ids != "") DBHelper.Instance.ExeNonquery(sql);
            lv_lists.DataBind();
        }
    }
}
