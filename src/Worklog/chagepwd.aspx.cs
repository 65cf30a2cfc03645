/*
 * Completes a password reset. The user id and code come from the query string and the new password
 * from the form, and UsersHelper.GetPwd decides success. A session counter refuses further tries
 * after repeated submissions.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Worklog
{
    public partial class chagepwd : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
           
        }

        protected void btn_submit_Click(object sender, EventArgs e)
        {

            string uid = Request.QueryString["uid"];
            string code = Request.QueryString["code"];

            string npwd = pwd.Text;

            // Every submit counts, whether or not it succeeds. The first submit sets 0 and later
            // ones add 1, so the eighth submit in a session sees 6 and is refused.
            if (Session["c"] != null)
            {
                int c = int.Parse(Session["c"].ToString());
                if (c > 5)
                {
                    Helper.Result(this, "你多次修改失败，系统暂停修改密码");
                    return;
                }
                c++;
                Session["c"] = c;
            }
            else
            {
                Session["c"] = 0;
            }

            if (  UsersHelper.GetPwd(int.Parse(uid),code,npwd))
            {
                Helper.Result(this, "修改成功");
            }
            else
            {
                Helper.Result(this, "修改失败");
            }
        }
    }
}
