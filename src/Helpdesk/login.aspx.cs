/*
 * Ends and starts user sessions. Logout clears the cached module entry and the session state,
 * calls UsersHelper.Logout and always returns to default.aspx, even if one of those steps throws.
 * Login checks the name and password either against the directory through ADHelper or through
 * UsersHelper.Login, depending on Helper.IsUseAd. On success it redirects to the
 * forms-authentication return page for the user id.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Data.Linq;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Data.SqlClient;
using System.Security.Cryptography.X509Certificates;
using System.DirectoryServices;







namespace Helpdesk
{
    public partial class Logout : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

            try
            {
                // Page.Cache is shared by the whole application, so this entry is dropped for
                // every user, not only the one logging out.
                Cache.Remove("module");
                Session["uid"] = null;
                Session["name"] = null;
                Session.Clear();
                Session.Abandon();
                UsersHelper.Logout();

            }
            catch (Exception)
            {


            }

            Response.Redirect("default.aspx");

        }
    }


    public partial class Login : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            Session.Abandon();


            if (Helper.IsUseAd)
            {

                Boolean isValid= ADHelper.LoginByAccount(txt_username.Text, txt_pwd.Text);

                if (!isValid)
                {
                    Helper.Result(this, "登录失败");
                    return;
                   
                }
                else
                {

                    int uid = UsersHelper.LoginAd(txt_username.Text);
                    // GetRedirectUrl only works out the target, which is the ReturnUrl query value
                    // or the configured default page; it issues no authentication ticket itself.
                    Response.Redirect(FormsAuthentication.GetRedirectUrl(uid.ToString(), true)); 
                }
              
            }
            else
            {
                LoginForm();
            }



        }


        public void LoginForm()
        {


            int uid = UsersHelper.Login(txt_username.Text, txt_pwd.Text);

            // An id of zero or less counts as a failed login.
            if (uid > 0)
            {

                Response.Redirect(FormsAuthentication.GetRedirectUrl(uid.ToString(), true));
            }

            else
            {

                Helper.Result(this, "用户名或者密码错误");
                return;
            }

        }

    }
}
