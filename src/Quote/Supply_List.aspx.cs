/*
 * Lists suppliers in a ListView fed by a SqlDataSource inside update panels, and deletes the
 * suppliers checked on the page. After every postback it registers a startup script that calls the
 * client functions chkAll, reRender and renderTag, so the client-side setup runs again on the
 * refreshed markup.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Quote
{
    namespace Quote
    {
        public partial class Supply_List : System.Web.UI.Page
        {
            protected void Page_Load(object sender, EventArgs e)
            {
                if (Page.IsPostBack)
                {
                    ScriptManager.RegisterStartupScript(Page, typeof(Page), "re_render", " chkAll(); reRender();renderTag(); ", true);
                }

            }





            protected void btn_del_Click(object sender, EventArgs e)
            {
                // The ids come from the posted hf_ids field. Entries that are not whole numbers
                // are dropped, and nothing is deleted when none remain.
                string ids = SafeIdList(Request["hf_ids"]);
                string strSql = " delete from purchase_supply where id in (" + ids + ") ";
                if (ids != "") DBHelper.Instance.ExeNonquery(strSql);
                // Rebinding makes the data source run its select again, so the deleted rows
                // disappear.
                lv_lists.DataBind();


            }

            private static string SafeIdList(string ids)
            {
                System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
                foreach (string s in (ids ?? "").Split(','))
                {
                    int n;
                    if (int.TryParse(s.Trim(), out n)) list.Add(n.ToString());
                }
                return string.Join(",", list);
            }

            protected void lb_search_Click(object sender, EventArgs e)
            {
                // Passing true makes the pager rebind the ListView starting at row 0, so the data
                // source runs its select again.
                DataPager1.SetPageProperties(0, DataPager1.PageSize, true);
            }

            protected void SqlDataSource1_Selected(object sender, SqlDataSourceStatusEventArgs e)
            {
                // For a select, AffectedRows holds the number of rows returned, which is shown as
                // the total.
                lbl_total.Text = e.AffectedRows.ToString();
            }
        }
    }
}
