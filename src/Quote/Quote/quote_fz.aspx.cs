/*
 * Computes the next revision number for copying a quote. It finds the highest revision among
 * quotes that share the given quote's quotecode and exposes that value plus one in _revision, so a
 * maximum of 2 gives 3.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Net.Mail;

namespace quote.quote
{
    public partial class quote_fz : System.Web.UI.Page
    {
        public float _revision = 0;
        protected void Page_Load(object sender, EventArgs e)
        {


            string sql = @"
            declare @quotecode nvarchar(100) 
            select  @quotecode=quotecode from purchase_quote where id=" + int.Parse(Request.QueryString["quoteid"]).ToString();

            sql += "  select max(revision) from purchase_quote where quotecode=@quotecode ";//取报价编码修订号

            object revision = DBHelper.Instance.ExeScalar(sql);
            if (revision == null)
                revision = 0;


            _revision = float.Parse(revision.ToString()) + 1;



        }
    }
}
