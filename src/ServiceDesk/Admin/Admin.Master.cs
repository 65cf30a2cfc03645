using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace ServiceDesk.Admin
{
    public class Admin : AdmMaster
    {
        protected ContentPlaceHolder head;
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected ContentPlaceHolder ContentPlaceHolder1;
        protected ContentPlaceHolder footer;

        public string apppath = AppHelper.GetAppPath();
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!RoleHelper.IsAdmin)
            {
                Response.Redirect("../deny.aspx");
            }

            CopyRight.Check(Page);
        }
        /// <summary>
        /// /获取样式
        /// </summary>
        public string GetCss(string url)
        {
            url = apppath + "admin/" + url;
            // The match is a case-insensitive prefix: with apppath "/", "user.aspx" becomes
            // "/admin/user.aspx", which matches "/ADMIN/User.aspx".
            if (Request.CurrentExecutionFilePath.StartsWith(url, StringComparison.OrdinalIgnoreCase))
            {
                return "layui-this";
            }
            else
            {
                return "";
            }
        }
       
    }
}
