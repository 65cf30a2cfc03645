/*
 * Imports directory users into users_users from a semicolon-separated text file under app_data.
 * Each non-blank line's second field is sent to ADHelper.SearchAdUsers, and every user it returns
 * is inserted or updated by username on a connection opened for that line. Once the file is done,
 * Helper.Result reports success, whether or not any line produced users.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data.SqlClient;

namespace helpdesk.Admin
{
    public class UserImportsFromAD : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected Button btn_import;

        protected void Page_Load(object sender, EventArgs e)
        {
           
        }

        /// <summary>
        /// Runs the whole import in one request. Lines with no second field, or with a blank one,
        /// are skipped without any database work.
        /// </summary>
        protected void btn_imports_Click(object sender, EventArgs e)
        {
            string fn = System.Web.HttpContext.Current.Server.MapPath("~/app_data/ad.xml");
            // The file is read as plain lines, not parsed as XML. File.ReadAllLines throws when
            // the file does not exist, and the page then reports nothing.
            string[] lines = System.IO.File.ReadAllLines(fn);


            for (int i = 0; i < lines.Length; i++)
            {

                string content = lines[i];
                if (content != "")
                {
                    string[] fields = content.Split(';');

                    // Example: the line "a; Sales ;b" splits into three fields, and the second
                    // field trimmed to "Sales" becomes the search argument. The line "abc" has
                    // only one field and is skipped.
                    if (fields.Length > 1 && fields[1].Trim().ToLower() != "")
                    {
                        List<ADUserInfo> users = ADHelper.SearchAdUsers("", fields[1].Trim());

                        // A new connection is opened for each qualifying line and closed in the
                        // finally block, even when a statement fails.
                        SqlConnection conn = new System.Data.SqlClient.SqlConnection(Helper.GetCon());
                        SqlCommand cmd = new System.Data.SqlClient.SqlCommand();
                        cmd.Connection = conn;
                        cmd.CommandTimeout = 900;
                        conn.Open();
                        try
                        {
                        foreach (ADUserInfo u in users)
                        {
                            // An upsert keyed on username. Note that mobile is written only on
                            // insert; the update branch leaves an existing mobile value unchanged.
                            cmd.CommandText = @"

                            if(not exists( select * from users_users where username=@username ))
                            begin  
                               INSERT INTO users_users(username,city,office,tel,fax,email,title,department,company,displayname,mobile)
                               values(@username,@city,@office,@tel,@fax,@email,@title,@department,@company,@displayname,@mobile) 
                            end

                            else
                            begin
                              update users_users set city=@city,office=@office,tel=@tel,fax=@fax,email=@email,title=@title,department=@department,company=@company,displayname=@displayname where username=@username
                            end

                           ";

                            cmd.Parameters.AddWithValue("@username", u.Username);
                            cmd.Parameters.AddWithValue("@city", u.City);
                            cmd.Parameters.AddWithValue("@office", u.Office);
                            cmd.Parameters.AddWithValue("@tel", u.Tel);
                            cmd.Parameters.AddWithValue("@fax", u.Fax);
                            cmd.Parameters.AddWithValue("@email", u.Email);
                            cmd.Parameters.AddWithValue("@title", u.Title);
                            cmd.Parameters.AddWithValue("@department", u.Department);
                            cmd.Parameters.AddWithValue("@company", u.Company);
                            cmd.Parameters.AddWithValue("@displayname", u.DisplayName);
                            cmd.Parameters.AddWithValue("@mobile", u.Mobile);
                            cmd.ExecuteNonQuery();
                            // The same command is reused for every user, so the parameters must be
                            // cleared. Otherwise the next AddWithValue would add a second
                            // @username and the statement would fail.
                            cmd.Parameters.Clear();
            
                        }
                        }
                        finally
                        {
                            conn.Close();
                        }
                    }
                }
            }

            Helper.Result(this, "操作成功，重新打开‘用户管理’链接可以看到效果");
        }

    }
}
