/*
 * Landing page for signed-in users. It stores the user's name and id in public fields for the
 * markup, counts the BOMs and quotes waiting on that user, and shows the admin placeholder to
 * admins. Anonymous requests go to the parent login page.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Quote.Quote
{
    public partial class Default : System.Web.UI.Page
    {
        public string username = "";
        public int uid = 0;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.IsAuthenticated)
            {
                username = UserHelper.GetUserName;
                uid = UserHelper.GetUserId;

                GetCount();
                if (RoleHelper.IsAdmin)
                {
                    ph_admin.Visible = true;
                }
            }
            else
            {
                Response.Redirect("../login.aspx");
            }
        }

        public void GetCount()
        {

            // Two statements in one batch return two tables, first BOMs and then quotes. uid is an
            // int, so it is inserted as a number.
            string sql = @" select  COUNT(*)  from purchase_bom  where waituid=" + uid + @" ; select   COUNT(*)  from purchase_quote where waituid=" + uid;
            var ds = DBHelper.Instance.ExeDataSet(sql);
            // COUNT(*) always returns exactly one row, so row 0 of each table exists.
            int bomCount = int.Parse(ds.Tables[0].Rows[0][0].ToString());
            int quoteCount = int.Parse(ds.Tables[1].Rows[0][0].ToString());
            int count = bomCount + quoteCount;

        }
    }
}
