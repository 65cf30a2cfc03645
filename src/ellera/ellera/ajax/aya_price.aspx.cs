/*
 * Answers an AJAX request with the number of known prices for an id and the lowest of them,
 * written as "count$price".
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

namespace ellera.ellera.ajax
{
    public partial class aya_price : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {


            string id = Request["mid"];

            // Category prices are tagged defaults 1 and supplier product prices 0; the combined
            // set is read through Helper.GetCache with the key "anaprice".
            string sql = @" select id, price, 1 as defaults from purchase_categories where iscat=0
union all
select proid as id, price as price, 0 as defaults from purchase_supply_product   ";
            DataSet ds = Helper.GetCache("anaprice", sql) as DataSet;
            DataView dv = new DataView(ds.Tables[0]);
            dv.RowFilter = "id='" + (id ?? "").Replace("'", "''") + "'";
            // The ascending sort puts the lowest price first: rows priced 5.2, 3.1 and 4 give
            // "3$3.1", and no rows give "0$0".
            dv.Sort = "price";

            int count = dv.Count;
            float price = 0;
            if (dv.Count > 0)
            {
                price = float.Parse(dv[0]["price"].ToString());
            }

            Response.Write(count.ToString() + "$" + price.ToString());


        }
    }
}
