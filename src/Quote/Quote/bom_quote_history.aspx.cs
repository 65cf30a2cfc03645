/*
 * Lists every quote made for one BOM, newest first, in a repeater. int.Parse throws on a missing
 * or non-numeric id, so such a request fails instead of showing an empty list.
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
    public partial class bom_quote_history : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            int bomid = int.Parse(Request.QueryString["id"]);
            string sql = " select id, revision,quotecode, createdate,opname, isdraft, auditstatus, price from dbo.purchase_quote  where bomid=" + bomid + " order by id desc  ";
            DataSet ds = DBHelper.Instance.ExeDataSet(sql);
            rpt_lists.DataSource = ds;
            rpt_lists.DataBind();
        }
    }
}
