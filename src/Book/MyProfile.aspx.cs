/*
 * Lets a signed-in user view and edit their own profile record. Page_Load turns the authenticated
 * identity name into a numeric user id on every request. It fills the form from UsersHelper only
 * on the first GET, so posted edits are not overwritten by stored values. submit_Click then sends
 * every field back through UsersHelper.UpdateUser for that same id.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;

namespace Book
{
    public partial class MyProfile : System.Web.UI.Page
    {
        /// <summary>
        /// Holds the stored avtor value as well as the image_small textbox; it is set only on the
        /// first GET, so on postbacks it stays empty.
        /// </summary>
        public  string avtor = "";
        public int uid = 0;

        protected void Page_Load(object sender, EventArgs e)
        {

           

            if (!Request.IsAuthenticated)
            {
                // Response.Redirect ends the response by default, so the else branch does not run
                // for anonymous users.
                Response.Redirect("login.aspx");
            }
            else
            {
                // Assigned outside the IsPostBack check because submit_Click runs after Page_Load
                // and needs uid on postbacks; a non-numeric identity name makes int.Parse throw.
                uid = int.Parse( this.Page.User.Identity.Name);


                if (!this.Page.IsPostBack)
                {
                    DataTable dt = UsersHelper.GetUserInfoById(uid);
                    // With no matching row the form stays empty and no error is shown.
                    if (dt.Rows.Count > 0)
                    {

                        DataRow dr = dt.Rows[0];

                        this.username.Text = dr["username"].ToString();

                        this.email.Text = dr["email"].ToString();
                        this.department.Text = dr["department"].ToString();

                        this.txt_displayname.Text = dr["displayname"].ToString();
                        this.tel.Text = dr["tel"].ToString();
                        this.fax.Text = dr["fax"].ToString();
                        this.office.Text = dr["office"].ToString();
                        this.txt_title.Text = dr["title"].ToString();
                        this.txt_staffcode.Text = dr["staffcode"].ToString();

                        avtor = this.image_small.Text = dr["avtor"].ToString();
                        this.txt_intro.Text = dr["intro"].ToString();
                        this.mobile.Text = dr["mobile"].ToString();

                        // Flags are compared as text, so any value other than "1", including an
                        // empty one, leaves the box unchecked.
                        cb_issec.Checked = dr["issec"].ToString() == "1";
                        cb_ismgr.Checked = dr["ismgr"].ToString() == "1";
                        cb_isstaff.Checked = dr["isstaff"].ToString() == "1";

                        // FindByValue returns null when the stored sex is not among the list
                        // items; the resulting exception is swallowed and the default selection
                        // stays.
                        try { this.ddl_sex.Items.FindByValue(dr["sex"].ToString()).Selected = true; }
                        catch { }
                    }
                    

                }


            }
        }

        protected void submit_Click(object sender, EventArgs e)
        {
            string isstaff="1";
            string ismgr="0";
            string issec = "0";

          
            isstaff = cb_isstaff.Checked ? "1" : "0";
            ismgr = cb_ismgr.Checked ? "1" : "0";
            issec = cb_issec.Checked ? "1" : "0";


           
            // Both branches save the same values and differ only in the message; in AD mode it
            // warns that the Windows server will overwrite the local change at the user's next
            // login.
            if (Helper.IsUseAd)
            {
                UsersHelper.UpdateUser(uid, this.username.Text, this.password.Text, this.email.Text,  this.department.Text, txt_displayname.Text, tel.Text, fax.Text, office.Text, txt_title.Text, txt_staffcode.Text, image_small.Text,  this.ddl_sex.SelectedItem.Value,txt_intro.Text, mobile.Text,"");
                Helper.Result(this, "本地更新成功,但是在集成域AD模式下，windows server会在下次登录时，再次覆盖本次更新，请联系管理员在服务器上更新。");
            }
            else
            {
                UsersHelper.UpdateUser(uid, this.username.Text, this.password.Text, this.email.Text, this.department.Text, txt_displayname.Text, tel.Text, fax.Text, office.Text, txt_title.Text, txt_staffcode.Text, image_small.Text, this.ddl_sex.SelectedItem.Value, txt_intro.Text, mobile.Text,"");
                Helper.Result(this, "更新成功");
            }

        }
    }
}
