/*
 * Edits the SMTP mail settings in app_data/email.xml, the same file the EWS page uses, and is the
 * page shown while the web.config flag isusenetsendmail is "1". Read loads fields by key, while
 * Update writes rows 0 to 7 of the first table by position; row 7 (organizer) is shared with the
 * EWS page. Saving also stores the issendmail switch and pins the flag to "1", and the link
 * switches to EWS by setting the flag to "0" before redirecting.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Net.Mail;
using System.Net.NetworkInformation;



namespace Helpdesk.Admin
{
    public partial class Config_Email : AdmBase
    {
        public string xmlpath = "~/app_data/email.xml";

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Helper.GetWebconfig("isusenetsendmail") == "1")
            {


            }
            else
            {

                Response.Redirect("Config_Email_EWS.aspx");
            }

            if (!Page.IsPostBack)
            {

                cb_issendmail.Checked = Helper.GetWebconfig("issendmail") == "1";


                Read();



            }


        }

        public void Read()
        {
            DataTable dt = Helper.ReadConfigXml(xmlpath);

            txt_username.Text = Helper.ReadConfigValue(dt, "username");

            txt_pwd.Text = Helper.ReadConfigValue(dt, "password");

            txt_smtp.Text = Helper.ReadConfigValue(dt, "smtp");

            txt_mail.Text = Helper.ReadConfigValue(dt, "mail");

            txt_friendlyname.Text = Helper.ReadConfigValue(dt, "friendlyname");

            txt_port.Text = Helper.ReadConfigValue(dt, "port");
            cb_isssl.Checked = Helper.ReadConfigValue(dt, "isssl") == "1";

            txt_organizer.Text = Helper.ReadConfigValue(dt, "organizer");

        }

        protected void Update()
        {
            DataSet ds = Helper.Readxml(xmlpath);

            ds.Tables[0].Rows[0][1] = txt_username.Text;
            // Unlike the EWS page, the password is always written, so an empty box stores an empty
            // password.
            ds.Tables[0].Rows[1][1] = txt_pwd.Text;
            ds.Tables[0].Rows[2][1] = txt_smtp.Text;
            ds.Tables[0].Rows[3][1] = txt_mail.Text;
            ds.Tables[0].Rows[4][1] = txt_friendlyname.Text;
            ds.Tables[0].Rows[5][1] = txt_port.Text;
            // The SSL checkbox is stored as "1" or "0", matching the == "1" test in Read.
            ds.Tables[0].Rows[6][1] = cb_isssl.Checked ? "1" : "0";

            ds.Tables[0].Rows[7][1] = txt_organizer.Text;

            ds.WriteXml(Server.MapPath(xmlpath));
        }

        protected void save_Click(object sender, EventArgs e)
        {



            Update();
            Helper.UpdateWebconfig("issendmail", cb_issendmail.Checked ? "1" : "0");
            Helper.UpdateWebconfig("isusenetsendmail", "1");
            Helper.Result(this, "操作成功");


        }

        protected void test_Click(object sender, EventArgs e)
        {
            // Saving first makes the test message go out with the settings currently in the form.
            Update();

            Helper.SendmailViaNet(txt_testemail.Text, "预定测试邮件", "您收到此邮件说明邮件配置正确");

            Helper.Result(this, "系统已经发送邮件，请检测收件箱");
        }

        protected void lb_switch_Click(object sender, EventArgs e)
        {
            Helper.UpdateWebconfig("isusenetsendmail", "0");

            Response.Redirect("Config_Email_EWS.aspx");
        }


    }
}
