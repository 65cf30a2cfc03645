/*
 * Reorders sibling categories of one type. A request with action=order writes orderid 0, 1, 2 and
 * so on to the posted category ids in the order they arrive, clears the cached tree, and ends the
 * response. Otherwise the page lists the siblings of the category named by treeid, sorted by
 * orderid.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace edoc.admin
{
    public partial class folder_op_order : System.Web.UI.Page
    {
        public string treeid = "0";
        public string types = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            types = Request["types"] ?? "";
            // Type values longer than 20 characters are cut to their first 19.
            if (types.Length > 20) types = types.Substring(0, 19);
            if (Request["action"] == "order")
            {
                string order = Request["uids"];
                string[] arr_order = order.Split(new char[] { ',' });
                int i = 0;
                string strsql = "";
                foreach (string s in arr_order)
                {
                    int catId;
                    // Empty and non-numeric entries are skipped without using up a position, so
                    // the order numbers stay consecutive; e.g. "5,,x,9" gives category 5 orderid 0
                    // and category 9 orderid 1.
                    if (s != "" && int.TryParse(s, out catId))
                    {
                        strsql += " update category set orderid=" + i + " where types='" + types.Replace("'", "''") + "' and id=" + catId + " ;  ";
                        i++;
                    }
                }

                // Both the application cache entry and this session's copy of "treecat" are
                // cleared, so the next tree read comes from the database.
                HttpContext.Current.Cache.Remove("treecat");
                Session["treecat"] = null;
                DBHelper.Instance.ExeNonquery(strsql);
                Response.End();

            }
            else
            {
                int tid;
                // A treeid that is missing or not a number keeps the default "0".
                if (int.TryParse(Request.QueryString["treeid"], out tid))
                {
                    treeid = tid.ToString();
                }


                if (!Page.IsPostBack)
                {
                    Bind();
                }
            }
        }



        public void Bind()
        {
            // The subquery finds the parent of treeid, and the outer query lists every category of
            // the same type under that parent, treeid included. When treeid matches no category of
            // this type, the subquery is empty and no rows are returned.
            string strSql = " select id,catname,pid,orderid from category where pid in (select pid from category where id=" + treeid + " and types='" + types.Replace("'", "''") + "') and types='" + types.Replace("'", "''") + "' order by orderid asc";
            DataSet ds = DBHelper.Instance.ExeDataSet(strSql);
            ListView1.DataSource = ds;
            ListView1.DataBind();
        }
    }
}
