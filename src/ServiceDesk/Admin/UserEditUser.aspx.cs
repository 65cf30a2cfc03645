/*
 * Edits a single user, chosen by the id query value, or creates one when id is missing or not
 * positive. A first load fills the form from UsersHelper.GetUserInfoById. The add, update and
 * delete handlers save through UsersHelper, set roles from the posted _roles field, and can email
 * the user the login details. After a save, script reloads the parent page and closes its layer.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;

namespace ServiceDesk.Admin
{
    public class UserEditUser : System.Web.UI.Page
    {
        protected TextBox username;
        protected RequiredFieldValidator RequiredFieldValidator2;
        protected PlaceHolder pl_pwd;
        protected TextBox password;
        protected RequiredFieldValidator RequiredFieldValidator1;
        protected TextBox image_small;
        protected TextBox image_big;
        protected TextBox email;
        protected TextBox department;
        protected TextBox displayname;
        protected TextBox tel;
        protected TextBox fax;
        protected TextBox office;
        protected TextBox title;
        protected TextBox mobile;
        protected TextBox staffcode;
        protected DropDownList sex;
        protected HtmlInputCheckBox cb_notice;
        protected TextBox intro;
        protected Button add;
        protected Button update;
        protected Button del;

        public int uid = 0;
        protected void Page_Load(object sender, EventArgs e)
        {
           
            // uid is parsed on every request, postbacks included, so the handlers know which user
            // they act on. A non-numeric id makes int.Parse throw.
            if (Request.QueryString["id"] != null)
            { uid = int.Parse(Request.QueryString["id"]); }

            if (!Page.IsPostBack)
            {

                if (uid <= 0)
                {
                    update.Visible = false;
                    del.Visible = false;
                    add.Visible = true;
                    username.ReadOnly = false;
                }
                else
                {
                    // In edit mode, the password area and its required validator are hidden.
                    pl_pwd.Visible = false;
                    RequiredFieldValidator1.Visible = false;
                    username.ReadOnly = true;
                    update.Visible = true;
                    del.Visible = true;
                    add.Visible = false;
                    DataTable dt = UsersHelper.GetUserInfoById(uid);
                    if (dt.Rows.Count > 0)
                    {

                        DataRow dr = dt.Rows[0];
                        username.Text = dr["username"].ToString();
                        email.Text = dr["email"].ToString();
                        mobile.Text = dr["mobile"].ToString();
                        department.Text =dr["department"].ToString();
                        displayname.Text = dr["displayname"].ToString();
                        tel.Text = dr["tel"].ToString();
                        fax.Text = dr["fax"].ToString();
                        office.Text = dr["office"].ToString();
                        title.Text = dr["title"].ToString();
                        staffcode.Text = dr["staffcode"].ToString();
                        image_small.Text = dr["avtor"].ToString();
                        intro.Text = dr["intro"].ToString();


                        try 
                        {
                            // FindByValue returns null for a value not in the list. The exception
                            // that follows is caught, and the default selection stays.
                            sex.Items.FindByValue(dr["sex"].ToString()).Selected = true;
                        }
                        catch { }


                        // The avatar path is encoded for a JavaScript string and passed to
                        // ResetImg as both arguments.
                        Page.RegisterStartupScript("initimg", "<script>ResetImg('"+HttpUtility.JavaScriptStringEncode(image_small.Text)+"','"+HttpUtility.JavaScriptStringEncode(image_small.Text)+"');</script>");
                    }
                }
            }  
        }
        protected void update_Click(object sender, EventArgs e)
        {
            UsersHelper.UpdateUser(uid, username.Text, password.Text, email.Text, department.Text, displayname.Text, tel.Text, fax.Text, office.Text, title.Text, staffcode.Text, image_small.Text, sex.SelectedItem.Value,intro.Text,mobile.Text,"");
            UsersHelper.SetRoles(uid, Request.Form["_roles"]);
           
             if (cb_notice.Checked)
             {
                 // The notice email is sent only when a new password was typed.
                 if (password.Text != "")
                 {
                     string appurl = Helper.GetFullUrl("");

                     Helper.Sendmail(email.Text, "您好，账户密码通知", "您的账户用户名为 "+username.Text+", 密码为 " + password.Text+"  <br> <br> 系统地址为 <a href="+appurl+">"+appurl+"</a>");
                 }
            }

            
            string script = "<script language=javascript>parent.location.href=parent.location.href; ;parent.layer.closeAll();</script>";
            Page.RegisterClientScriptBlock("close", script);
        }
        protected void add_Click(object sender, EventArgs e)
        {
            // A return value of 0 or less counts as failure, and Helper.Result shows a message
            // instead of closing the dialog.
            int id = UsersHelper.AddUser(username.Text, password.Text, displayname.Text, office.Text, fax.Text, tel.Text, email.Text, department.Text, image_small.Text, sex.SelectedItem.Value, title.Text, staffcode.Text, intro.Text, mobile.Text,"");
            
            if (id > 0)
            {
                UsersHelper.SetRoles(id, Request.Form["_roles"]);

                if (cb_notice.Checked)
                {

                    string appurl = Helper.GetFullUrl("");
                    Helper.Sendmail(email.Text, "您好，账户建立通知", "您的账户已经建立，用户名为 " + username.Text + ", 初始密码为 " + password.Text + "  <br> <br> 系统地址为 <a href="+appurl+">"+appurl+"</a>");
                }

                string script = "<script language=javascript>parent.location.href=parent.location.href; ;parent.layer.closeAll();</script>";
                Page.RegisterClientScriptBlock("close", script);
            }
            else
            {
                Helper.Result(this, "用户名存在");
            }

        }
        protected void del_Click(object sender, EventArgs e)
        {

            UsersHelper.DeleteUser(uid);
            // Redirects to the page without an id, which shows an empty add form.
            Response.Redirect("UserEditUser.aspx");
        }
    }
}
