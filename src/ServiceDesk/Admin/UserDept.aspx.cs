/*
 * Manages the users_dept list in update panels: add a department, delete checked ones, and save
 * the edited sort order. Every postback first drops the "deptstring" cache entry, so readers of
 * that key rebuild after a change.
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
    public class UserDept : System.Web.UI.Page
    {
        protected UpdatePanel pnl1;
        protected TextBox txt_catname;
        protected RequiredFieldValidator RequiredFieldValidator1;
        protected TextBox txt_orderid;
        protected Button btn_save;
        protected UpdatePanel pnl2;
        protected Button btn_del;
        protected LinkButton lb_update_order;
        protected ListView lv_lists;
        protected SqlDataSource sds;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Page.IsPostBack)
            {
                Cache.Remove("deptstring");
                // RegisterStartupScript on the ScriptManager also runs after partial postbacks, so
                // the list's client-side checkboxes and rendering are set up again once a panel
                // refreshes.
                ScriptManager.RegisterStartupScript(Page, typeof(Page), "re_render", " chkAll(); reRender(); ", true);
            }
        }
        /// <summary>
        /// orderid is passed as entered, as text. An empty sort box sends an empty string for SQL
        /// Server to convert.
        /// </summary>
        protected void btn_save_Click(object sender, EventArgs e)
        {
            string catname = txt_catname.Text;
            string orderid = txt_orderid.Text;

            SqlParameter[] ps = new SqlParameter[] {
                   new SqlParameter("@catname", catname),
                   new SqlParameter("@orderid", orderid)
                };
            string sql = " insert into users_dept (catname,orderid) values(@catname,@orderid); ";
            DBHelper.Instance.ExeNonquery(sql, ps);
            txt_catname.Text = "";
            lv_lists.DataBind();
        }
        protected void btn_del_Click(object sender, EventArgs e)
        {

            // Keeps only ids that parse as integers, so only numbers reach the IN list. Example:
            // "3, 7,abc,,12" becomes "3,7,12".
            string ids = string.Join(",", (Request["hf_ids"] ?? "").Split(',').Select(s => s.Trim()).Where(s => { int n; return int.TryParse(s, out n); }));
            string sql = " delete from users_dept where id in (" + ids + ") ";
            // When no ids survive the filter, the delete is skipped, so an empty "in ()" is never
            // sent.
            if (ids != "") DBHelper.Instance.ExeNonquery(sql);
            lv_lists.DataBind();
        }
        /// <summary>
        /// Builds one batch with one update per list row, using the hidden id and the edited order.
        /// Example: rows (4, "2") and (9, "x") produce only "update … orderid=2 where id=4;".
        /// </summary>
        protected void lb_update_order_Click(object sender, EventArgs e)
        {
            string sql = "";
            string _id = "";
            string _orderid = "";
            foreach (ListViewItem lvi in lv_lists.Items)
            {
                if (lvi.ItemType == ListViewItemType.DataItem)
                {
                   
                    _id = ((HiddenField)lvi.FindControl("hf_id")).Value;
                    _orderid = ((TextBox)lvi.FindControl("txt_orderid")).Text;
                    int orderValue;
                    int idValue;
                    if (int.TryParse(_orderid, out orderValue) && int.TryParse(_id, out idValue))
                    {
                        sql += "  update users_dept set orderid=" + orderValue + " where id=" + idValue + "; ";
                    }
                }
            }
            if (sql != "")
            {
                DBHelper.Instance.ExeNonquery(sql);
                lv_lists.DataBind();
            }
        }
    }
}
