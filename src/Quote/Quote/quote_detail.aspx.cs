/*
 * Shows one quote. Detail fills the labels in pnl_rotate through ORMHelper and sums the six fee
 * labels into total, and Child binds the quote's items to gv_items.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Net.Mail;

namespace quote.quote
{
    public partial class quote_detail : System.Web.UI.Page
    {
        public string id = "0";

        protected void Page_Load(object sender, EventArgs e)
        {
            id = Request.QueryString["id"];
            Detail(id);
            Child(id);
        }
        public void Detail(string id)
        {
            ORMHelper.Detail(pnl_rotate, int.Parse(id),  "purchase_quote", "id");

            // Parses the label texts that Detail just filled; 100, 20, 5, 10, 0 and 15 give 150,
            // and 0.## drops trailing zeros. Empty or non-numeric text throws.
            decimal t = decimal.Parse(materialfee.Text) + decimal.Parse(workfee.Text) + decimal.Parse(mgrfee.Text) + decimal.Parse(profitfee.Text) + decimal.Parse(adjustfee.Text) + decimal.Parse(toolingcost.Text);

            total.Text = t.ToString("0.##");

        }
        public void Child(string id)
        {
            String sql = "select * from purchase_quote_items where quoteid=" + int.Parse(id).ToString();
            gv_items.DataSource = DBHelper.Instance.ExeDataSet(sql);
            gv_items.DataBind();
        }

      

    }
}
