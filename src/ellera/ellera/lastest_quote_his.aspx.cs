/*
 * Shows in gv the eight most recent quote lines for one item code, newest QuoteDate first, leaving
 * out lines that belong to the quote given by id.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ellera.ellera
{
    public partial class lastest_quote_his : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            var code = Request.QueryString["code"];
            // Codes longer than 30 characters are cut to their first 29. A missing code makes
            // Length throw, and a missing or non-numeric id makes int.Parse throw.
            if (code.Length > 30)
                code = code.Substring(0, 29);
            int id = int.Parse(Request.QueryString["id"]);

            var sql = @"
select 
top 8 
purchase_quote_items.supplyname,
purchase_quote_items.Price,
purchase_quote_items.Currency,
purchase_quote_items.num quantity,
customername,
productname,
 QuoteDate
 
from purchase_quote_items inner join purchase_quote on purchase_quote_items.quoteid=purchase_quote.id


where purchase_quote_items.ItemCode='" + code.Replace("'", "''")+"' and   purchase_quote.id<>"+id+" order by QuoteDate desc    ";

            var ds = DBHelper.Instance.ExeDataSet(sql);
            gv.DataSource = ds;

            gv.DataBind();

        }
    }
}
