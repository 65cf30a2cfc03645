/*
 * Dashboard page. On every request it shows the current user's name, department and avatar. On the
 * initial GET only, it fills the totals for BOMs, quotes, materials and suppliers, plus the three
 * newest latest-revision BOMs and quotes.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Quote.Quote
{
    public partial class Home : System.Web.UI.Page
    {
        public string username = "";
        public int uid = 0;
        protected void Page_Load(object sender, EventArgs e)
        {
            uid = UserHelper.GetUserId;
            username = UserHelper.GetUserName;
            // A uid above 0 means a signed-in user; otherwise the user labels stay empty, but the
            // counts still load.
            if (uid > 0)
            {
                lbl_userinfo.Text = UserHelper.GetUserName + "(" + UserHelper.GetLoginName + ")";
                lbl_dept.Text = UserHelper.GetDeptname;
                if (HttpContext.Current.Request.Cookies["userinfo"] != null)
                {

                    // Any failure while reading or decoding the avatar is swallowed, and ImageUrl
                    // keeps its markup value.
                    try
                    {
                        string avtor = HttpContext.Current.Request.Cookies["userinfo"]["avtor"];

                        img_avtor.ImageUrl = Server.UrlDecode(avtor);
                    }
                    catch
                    {

                    }


                }
            }
            if (!Page.IsPostBack)
            {
                // Four single-row statements return four tables, which are read below in the same
                // order.
                string sql = @"


select COUNT(*) from purchase_bom;
select COUNT(*) from purchase_quote;
select COUNT(*) from purchase_material;
select COUNT(*) from purchase_supply;
";
                DataSet ds = DBHelper.Instance.ExeDataSet(sql);
                lt_bom.Text = ds.Tables[0].Rows[0][0].ToString();
                lt_quote.Text = ds.Tables[1].Rows[0][0].ToString();
                lt_material.Text = ds.Tables[2].Rows[0][0].ToString();
                lt_supply.Text = ds.Tables[3].Rows[0][0].ToString();


                // The derived table finds each productcode's highest revision, and the join keeps
                // only rows at that revision. Top 3 by id then takes the newest. If two rows share
                // a code and its top revision, both pass.
                sql = @"

select top 3 id,productname,customername,designname,designdate from purchase_bom inner join 
(
select  productcode ,max(revision) as revision  from purchase_bom   group by productcode 
) A  on purchase_bom.productcode=A.productcode and purchase_bom.revision=A.revision order by id desc 

";
                ds = DBHelper.Instance.ExeDataSet(sql);
                lv_bom.DataSource = ds;
                lv_bom.DataBind();


                // The same latest-revision filter is applied to quotes, keyed by quotecode.
                sql = @"

select top 3 id,quotename,customername,sellname,quotedate from purchase_quote inner join 
(
select  quotecode ,max(revision) as revision  from purchase_quote   group by quotecode 
) A  on purchase_quote.quotecode=A.quotecode and purchase_quote.revision=A.revision order by id desc 

";
                ds = DBHelper.Instance.ExeDataSet(sql);
                lv_quote.DataSource = ds;
                lv_quote.DataBind();
            }
        }
    }
}
