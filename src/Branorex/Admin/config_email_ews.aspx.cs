/*
 * Edits the Exchange Web Services mail settings kept in app_data/email.xml, along with the
 * web.config flags that switch mail on and choose EWS over the SMTP page. Page_Load sends the user
 * to Config_Email.aspx unless isusenetsendmail is "0". On first load it fills the form through
 * Read, which looks values up by key. Saving and testing both go through update, which writes rows
 * 7 to 13 of the XML's first table by position, so the file's row order must stay fixed.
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


using System.Net.Security;

using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Exchange.WebServices.Data;


namespace Branorex.Admin
{
    public partial class Config_Email_EWS : System.Web.UI.Page
    {
        public string xmlpath = "~/app_data/email.xml";

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Helper.GetWebconfig("isusenetsendmail") == "0")
            {

            }
            else
            {

                // Config_Email.aspx makes the opposite check: a value of "0" keeps this page and
                // "1" keeps the other. Response.Redirect ends the request here.
                Response.Redirect("Config_Email.aspx");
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

            txt_ews_username.Text = Helper.ReadConfigValue(dt, "ews_username");
            txt_ews_password.Text = Helper.ReadConfigValue(dt, "ews_password");
            txt_ews_domain.Text = Helper.ReadConfigValue(dt, "ews_domain");
            txt_ews_mail.Text = Helper.ReadConfigValue(dt, "ews_mail");
            txt_ews_exchangewebservice.Text = Helper.ReadConfigValue(dt, "ews_exchangewebservice");



            txt_organizer.Text = Helper.ReadConfigValue(dt, "organizer");

            try
            {
                string exch = Helper.ReadConfigValue(dt, "ews_exchangeversion");
                // FindByValue returns null when the stored version is missing or is not an item of
                // the list, so setting Selected throws; the empty catch then leaves the list's
                // default choice.
                ddl_ews_exchangeversion.Items.FindByValue(exch).Selected = true;
            }
            catch
            {


            }
        }

        public void update()
        {
            DataSet ds = Helper.Readxml(xmlpath);

            ds.Tables[0].Rows[7][1] = txt_organizer.Text;
            ds.Tables[0].Rows[8][1] = txt_ews_username.Text;
            // A blank password box keeps the stored password instead of clearing it.
            if (txt_ews_password.Text != "")
            {
                ds.Tables[0].Rows[9][1] = txt_ews_password.Text;
            }
            ds.Tables[0].Rows[10][1] = txt_ews_domain.Text;
            ds.Tables[0].Rows[11][1] = txt_ews_exchangewebservice.Text;
            ds.Tables[0].Rows[12][1] = ddl_ews_exchangeversion.SelectedItem.Value;
            ds.Tables[0].Rows[13][1] = txt_ews_mail.Text;


            ds.WriteXml(Server.MapPath(xmlpath));
        }

        protected void Button1_Click(object sender, EventArgs e)
        {


            update();
            Helper.UpdateWebconfig("issendmail", cb_issendmail.Checked ? "1" : "0");
            Helper.UpdateWebconfig("isusenetsendmail", "0");

            Helper.Result(this, "保存成功");


        }

        protected void btn_test_Click(object sender, EventArgs e)
        {
            update();
            // update runs first, so the test mail uses the values just typed rather than the
            // previously saved ones.
            Helper.SendmailViaEWS(txt_text.Text, "test email", "你能收到此封邮件说明邮件配置正确。");

            Helper.Result(this, "请检查邮箱");
        }

        protected void lb_switch_Click(object sender, EventArgs e)
        {
            Helper.UpdateWebconfig("isusenetsendmail", "1");

            Response.Redirect("Config_Email.aspx");
        }
    }


}
