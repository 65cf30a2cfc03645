/*
 * Adds a currency row to purchase_param and refreshes GridView1. The new identity is written back
 * into orderid, so each entry sorts after the ones added before it.
 */
using System;
using System.Globalization;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Quote.Quote
{
    public partial class Currency : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void txt_add_Click(object sender, EventArgs e)
        {
            decimal rate;
            // The invariant culture makes parsing independent of the server's locale, and the rate
            // is written into the SQL with the same culture, so the literal always uses a dot.
            if (!decimal.TryParse(txt_rate.Text, NumberStyles.Number, CultureInfo.InvariantCulture, out rate))
            {
                Helper.Result(this, "汇率必须是数字");
                return;
            }
            object id = DBHelper.Instance.ExeScalar(" insert into purchase_param(paramname,types,rate) values ('" + txt_cat.Text.Replace("'", "''") + "','currency'," + rate.ToString(CultureInfo.InvariantCulture) + ");  select SCOPE_IDENTITY() ");

            DBHelper.Instance.ExeNonquery(" update purchase_param set orderid=" + id + " where id=" + id);

            txt_cat.Text = "";

            GridView1.DataBind();
        }
    }
}
