/*
 * Code-behind for a quote search page fed by SqlDataSource1. The search button resets paging, and
 * the data source's Selected event shows the row count.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Quote.Admin
{
    public partial class Query : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void btn_search_Click(object sender, EventArgs e)
        {
            // Moving to row 0 with databind set to true re-runs the query with the current filter
            // boxes, starting from page one.
            DataPager1.SetPageProperties(0, DataPager1.PageSize, true);
        }

        protected void SqlDataSource1_Selected(object sender, SqlDataSourceStatusEventArgs e)
        {
            lbl_total.Text = e.AffectedRows.ToString();
        }
    }
}
