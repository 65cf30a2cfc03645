/*
 * Shows every revision of a quote, highest revision first, given the id of any one of them. The
 * batch first reads that quote's code into a variable, then selects all quotes sharing the code;
 * an unknown id leaves the variable null, so no rows match. int.Parse throws on a missing or
 * non-numeric id.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Quote.Quote
{
    public partial class quote_history : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string sql = @"
declare @code nvarchar(100)
select @code=quotecode from purchase_quote where id=" + (int.Parse(Request.QueryString["id"])) + @"
select id,quotecode,quotename,revision,customername, productname, price from purchase_quote where quotecode=@code order by revision desc
";
            DataSet ds = DBHelper.Instance.ExeDataSet(sql);
            rpt_lists.DataSource = ds;
            rpt_lists.DataBind();




        }
    }
}
