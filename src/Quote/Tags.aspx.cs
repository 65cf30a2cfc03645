/*
 * Lists and adds coloured tags of one type, taken from the t query value and defaulting to
 * "supply", and deletes a tag when a request carries theid. The delete path ends the response, so
 * it never binds the list. Adding a tag and the first load both rebind the repeater through Bind.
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
        public partial class Tags : System.Web.UI.Page
        {
            protected void Page_Load(object sender, EventArgs e)
            {
                if (Request["theid"] != null)
                {
                    // int.Parse throws on a theid that is not a whole number, so such a request
                    // fails before any delete.
                    DBHelper.Instance.ExeNonquery(" delete from purchase_tags where id=" + int.Parse(Request["theid"]));
                    Response.End();
                }
                if (!Page.IsPostBack)
                {
                    Bind();
                }
            }

            protected void btn_add_Click(object sender, EventArgs e)
            {
                string types = Request.QueryString["t"];
                if (string.IsNullOrEmpty(types))
                {
                    types = "supply";
                }
                // The colour is read from the raw posted field rather than through the color
                // control, and a missing value is stored as an empty string.
                string color = Request["color"];

                string strSql = "insert into purchase_tags (tagname,color,types) values ('" + txt_tagname.Text.Replace("'", "''") + "','" + (color ?? "").Replace("'", "''") + "','" + types.Replace("'", "''") + "'); ";

                DBHelper.Instance.ExeNonquery(strSql);
                txt_tagname.Text = ""; Bind();
            }


            public void Bind()
            {
                string types = Request.QueryString["t"];
                if (string.IsNullOrEmpty(types))
                {
                    types = "supply";
                }
                // Type values longer than 20 characters are cut to their first 19 before
                // filtering.
                if (types.Length > 20) types = types.Substring(0, 19);

                rpt_tags.DataSource = DBHelper.Instance.ExeDataSet("  select  id, tagname,color from purchase_tags where types='" + types.Replace("'", "''") + "' order by id desc ");
                rpt_tags.DataBind();

            }
        }
    }
}
