/*
 * Lists purchase materials in a paged ListView with an optional keyword filter, and also answers a
 * bare delete request. A request with t=del removes the listed material ids and ends the response
 * without rendering the page. Otherwise the first load, a search click and a page change each
 * rebuild the query in Bind and rebind the list, after moving the pager to the right start row.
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
        public partial class Material_Lists : System.Web.UI.Page
        {
            protected void Page_Load(object sender, EventArgs e)
            {
                if (Request["t"] == "del")
                {
                    string ids = SafeIdList(Request["ids"]);
                    // When no id survives parsing, the delete is skipped, since an empty "in ()"
                    // list is not valid SQL.
                    if (ids != "") DBHelper.Instance.ExeNonquery(" delete from purchase_material where id in (" + ids + ")");
                    Response.End();
                }
                else
                if (!Page.IsPostBack)
                {
                    Bind();

                }




            }
            /// <summary>
            /// The keyword is matched against name, code, spec, supplier name and maker joined into
            /// one string, so a term that spans two adjacent fields also matches. Single quotes are
            /// doubled before the text goes into the LIKE pattern.
            /// </summary>
            public void Bind()
            {
                string strSql = " select  currency,leadtime, kg,size, id,name,code,spec,price,unit,supplyname,maker,currentInStore from dbo.purchase_material   where 1=1 ";
                if (txt_key.Text != "")
                {
                    strSql += " and  name+code+spec+supplyname+maker like '%" + (txt_key.Text.Replace("'", "''")) + "%' ";
                }

                strSql += " order by id desc ";

                lv_lists.DataSource = DBHelper.Instance.ExeDataSet(strSql);
                lv_lists.DataBind();





            }

            /// <summary>
            /// Keeps only the comma-separated entries that parse as whole numbers and rewrites each
            /// from its parsed value; e.g. " 3,abc,07" gives "3,7", and null or empty input gives
            /// "".
            /// </summary>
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
                // Returning to row 0 before rebinding keeps a new search from opening on a page
                // past the end of its results.
                DataPager1.SetPageProperties(0, DataPager1.PageSize, false);
                Bind();
            }

            protected void lv_lists_PagePropertiesChanging(object sender, PagePropertiesChangingEventArgs e)
            {
                // The pager takes the new start row before Bind, because the ListView pages over
                // the freshly bound data.
                DataPager1.SetPageProperties(e.StartRowIndex, e.MaximumRows, false);
                Bind();
            }
        }
    }
}
