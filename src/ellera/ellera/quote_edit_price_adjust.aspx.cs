/*
 * Handles price adjustment for a quote's items. A t=save request carries $-separated lists of id,
 * price and quantity, updates each listed purchase_quote_items row, then runs
 * FixPrice.Fix1Material and FixPrice.Fix2Price for the quote. Any other request loads the quote's
 * cost parameters and writes them into the page as JavaScript variables.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ellera.ellera
{
    public partial class quote_edit_price_adjust : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            var t = Request["t"];
          
            if (t == "save")
            {
                try
                {
                    // Response.End throws ThreadAbortException, so the save runs in the catch, and
                    // the abort ends the request once the catch exits.
                    Response.End();
                }
                catch
                {
                    var quoteid = Request["quoteid"];
                    // The three lists are matched by position. For example, id=5$7 with
                    // price=1.2$3.4 and quantity=10$20 sets row 5 to 1.2 and 10, and row 7 to 3.4
                    // and 20. A shorter price or quantity list makes the index throw.
                    var ids = Request["id"].Split('$');
                    var prices = Request["price"].Split('$');
                    var quantitys = Request["quantity"].Split('$');

             
                    int count = ids.Length;

                    string sql = "";

                    for (int i = 0; i < count; i++)
                    {
                        string id = ids[i];
                        string price = prices[i];
                        string quantity = quantitys[i];

                        // Empty ids, such as the one after a trailing $, are skipped. int.Parse
                        // limits the rest to numbers.
                        if (id != "")
                        {
                            sql += " update purchase_quote_items set price='" + price.Replace("'", "''") + "', num='"+quantity.Replace("'", "''")+"'  where id=" + int.Parse(id) + ";";
                        }
                    }

                    // The recalculation runs only when at least one row was updated: first
                    // Fix1Material, then Fix2Price.
                    if (sql != "")
                    {
                        DBHelper.Instance.ExeNonquery(sql);
                        FixPrice.Fix1Material(quoteid);
                        FixPrice.Fix2Price(quoteid);
                    }


                  
                }
            }
            else
            {

                var sql = " select workprice, toolingcost, workfee,workhour,mgrrate,profitrate,adjustrate from purchase_quote where id=" + int.Parse(Request.QueryString["id"]);
                // A missing or non-numeric id makes int.Parse throw, and an unknown id makes
                // Rows[0] throw.
                var row = DBHelper.Instance.ExeDataSet(sql).Tables[0].Rows[0];

                string initJs ="";

                
                 // Each value is written unquoted, so the script receives it as a numeric literal.
                 initJs += "var _toolingcost=" + row["toolingcost"]?.ToString() + " ; ";
                 initJs += "var _workprice=" + row["workprice"]?.ToString() + " ; ";
                 initJs += "var _workhour=" + row["workhour"]?.ToString() + " ; ";
                 initJs += "var _mgrrate=" + row["mgrrate"]?.ToString() + " ; ";
                 initJs += "var _profitrate=" + row["profitrate"]?.ToString() + " ; ";
                 initJs += "var _adjustrate=" + row["adjustrate"]?.ToString() + " ; ";

                ClientScript.RegisterClientScriptBlock(this.Page.GetType(), "initJs", "<script>"+ initJs+"</script>");
            }
        }
    }
}
