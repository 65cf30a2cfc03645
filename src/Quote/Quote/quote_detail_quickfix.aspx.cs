/*
 * Edits the cost factors of one quote. A request with t=update writes the five factors to
 * purchase_quote, calls FixPrice.Fix2Price for the quote and ends. Any other request loads the
 * quote's cost fields into dr for the page to show.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Net.Mail;

namespace quote.quote
{
    public partial class quote_detail_quickfix : System.Web.UI.Page
    {
        public DataSet ds = new DataSet();
        public DataRow dr=null;

        public int quoteid = 0;
        protected void Page_Load(object sender, EventArgs e)
        {

            if (Request["t"] == "update")
            {
                // Response.End ends the request by throwing, so the update runs inside the catch
                // before the request finishes.
                try { Response.End(); }
                catch
                {
                    String upsql = String.Format( " update purchase_quote set  workhour={0}, workprice={1}, mgrrate={2}, profitrate={3}, adjustrate={4} where id={5}",Num(Request["_workhour"]),Num(Request["_workprice"]),Num(Request["_mgrrate"]),Num(Request["_profitrate"]),Num(Request["_adjustrate"]),Num(Request["quoteid"]));
                    DBHelper.Instance.ExeNonquery(upsql);
                    //修复报价单价
                    FixPrice.Fix2Price(Request["quoteid"]);
                    return;
                }
            }
            quoteid = int.Parse(Request.QueryString["quoteid"]);
            string sql=" select toolingcost, materialfee, workhour,workprice,workfee, mgrrate,mgrfee, profitrate,profitfee,adjustrate, adjustfee, price from purchase_quote where id="+quoteid.ToString();

            ds = DBHelper.Instance.ExeDataSet(sql);
            dr = ds.Tables[0].Rows[0];
        }

        /// <summary>
        /// Turns a posted value into a SQL numeric literal or null: '1.5' gives 1.5, while blank,
        /// text or '1,5' give null, which sets a column to NULL or, for the id, matches no row.
        /// </summary>
        private static string Num(string value)
        {
            decimal d;
            return decimal.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d) ? d.ToString(System.Globalization.CultureInfo.InvariantCulture) : "null";
        }
    }
}
