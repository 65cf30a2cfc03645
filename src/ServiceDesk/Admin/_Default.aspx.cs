/*
 * Admin home page showing the executing assembly's version and the site's physical root. It also
 * lets the companyname setting be read and saved through Helper.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Reflection;


namespace ServiceDesk.Admin
{
    public class _Default : System.Web.UI.Page
    {
        protected Label lb_path;
        protected Label lt_copyright;
        protected TextBox txt_companyname;
        protected Button btn_companyname;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Filling the box only on first load matters. Otherwise a postback would overwrite the
            // typed name before btn_companyname_Click reads it.
            if (!Page.IsPostBack)
            {
                lt_copyright.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                lb_path.Text = Request.MapPath("~/");
                txt_companyname.Text = Helper.GetWebconfig("companyname");
           
            }

        }
        protected void btn_companyname_Click(object sender, EventArgs e)
        {
            Helper.UpdateWebconfig("companyname", txt_companyname.Text);
            Helper.Result(this, "操作成功");
        }
    }
}
