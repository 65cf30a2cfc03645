/*
 * Maintains one list of parameter values, chosen by the "types" query value and defaulting to
 * "unit". Page_Load sets the current type on every request, so the tab highlight and the add
 * handler both use the type of the tab being shown.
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
        public partial class _Param : System.Web.UI.Page
        {
            public string currenttype = "";
            protected void Page_Load(object sender, EventArgs e)
            {
                currenttype = Request.QueryString["types"];
                if (string.IsNullOrEmpty(currenttype))
                {
                    currenttype = "unit";
                }

            }

            /// <summary>
            /// Returns the highlight class only for the tab whose type matches the current one.
            /// </summary>
            public string IsHover(string type)
            {
                if (type == currenttype) return "layui-this";
                else return "";

            }

            protected void txt_add_Click(object sender, EventArgs e)
            {
                // The insert and SCOPE_IDENTITY run in one batch, so the returned value is the new
                // row's id.
                object ret = DBHelper.Instance.ExeScalar(" insert into purchase_param(paramname,types) values ('" + txt_cat.Text.Replace("'", "''") + "','" + currenttype.Replace("'", "''") + "');  select SCOPE_IDENTITY() ");
                // Setting orderid to the new id places the value after all older ones when the
                // list is sorted by orderid.
                DBHelper.Instance.ExeNonquery(" update purchase_param set orderid=" + ret + " where id=" + ret);
                txt_cat.Text = "";
                GridView1.DataBind();
            }
        }
    }
}
