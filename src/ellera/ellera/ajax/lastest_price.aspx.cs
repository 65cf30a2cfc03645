/*
 * Returns over AJAX the price from the newest earlier quote for an item and customer, or 0 when
 * there is none.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ellera.ellera.ajax
{
    public partial class lastest_price : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

            string itemcode = Request["code"];

            string id = Request["id"];
            string customercode = Request["customercode"];
    
            // Only quotes with an id below the given one count, newest first, so for id 50 the
            // price comes from the highest quote id under 50. A missing or non-numeric id makes
            // int.Parse throw.
            string sql =
@"

select top 1 purchase_quote.price 
 
from purchase_quote_items inner join purchase_quote on purchase_quote_items.quoteid=purchase_quote.id
where purchase_quote_items.ItemCode='"+(itemcode ?? "").Replace("'", "''")+"' and customercode='"+(customercode ?? "").Replace("'", "''")+"' and purchase_quote.id<"+int.Parse(id).ToString()+" order by purchase_quote.id desc " ;

           
            object lastPrice = DBHelper.Instance.ExeScalar(sql);
            if(lastPrice == null)lastPrice = "0";
            Response.Write(lastPrice);

        }
    }
}
