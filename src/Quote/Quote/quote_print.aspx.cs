/*
 * Fills a printable quote. One batch loads the quote header and its items, and the header's fees,
 * note and title go into labels. The six fees are summed into total, and the items are bound to
 * rpt_list.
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
    public partial class quote_print : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {


            int quoteid = int.Parse(Request.QueryString["quoteid"]);

            // Two result sets come back: Tables[0] holds the quote and Tables[1] its items; a
            // quoteid with no quote makes Rows[0] throw.
            string sql = " select * from purchase_quote where id=" + quoteid.ToString() + ";  select *  FROM purchase_quote_items where quoteid=" + quoteid.ToString();
            DataSet ds = DBHelper.Instance.ExeDataSet(sql);
            DataRow dr = ds.Tables[0].Rows[0];
            materialfee.Text = dr["materialfee"].ToString();
            workfee.Text = dr["workfee"].ToString();
            mgrfee.Text = dr["mgrfee"].ToString();
            profitfee.Text = dr["profitfee"].ToString();
            adjustfee.Text = dr["adjustfee"].ToString();
            toolingcost.Text = dr["toolingcost"].ToString();
            note.Text = dr["note"].ToString();
            quotetitle.Text = dr["customername"] +" "+dr["productname"];
            lt_intro.Text = dr["quotecode"] + " v" + dr["revision"];
            // Sums the fee texts just copied from the row; a NULL fee gives empty text and makes
            // Parse throw.
            decimal t = decimal.Parse(materialfee.Text) + decimal.Parse(workfee.Text) + decimal.Parse(mgrfee.Text) + decimal.Parse(profitfee.Text) + decimal.Parse(adjustfee.Text) + decimal.Parse(toolingcost.Text);

            total.Text = t.ToString("0.##");

            rpt_list.DataSource = ds.Tables[1];
            rpt_list.DataBind();

          

        }

      


    }
}
