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

        protected void btn_imports_Click(object sender, EventArgs e)
        {
            string fn = System.Web.HttpContext.Current.Server.MapPath("~/app_data/ad.xml");
            string[] lines = System.IO.File.ReadAllLines(fn);


            for (int i = 0; i < lines.Length; i++)
            {

                string content = lines[i];
                if (content != "")
                {
                    string[] arry = content.Split(';');

                    if (arry.Length > 1 && arry[1].Trim().ToLower() != "")
                    {
                        List<ADUserInfo> users = ADHelper.SearchAdUsers("", arry[1].Trim());

                        SqlConnection conn = new System.Data.SqlClient.SqlConnection(Helper.GetCon());
                        SqlCommand sb = new System.Data.SqlClient.SqlCommand();
                        sb.Connection = conn;
                        sb.CommandTimeout = 900;
                        conn.Open();
                        try
                        {
                        foreach (ADUserInfo u in users)
                        {
                            sb.CommandText = @"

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

                            sb.Parameters.AddWithValue("@username", u.Username);
                            sb.Parameters.AddWithValue("@city", u.City);
                            sb.Parameters.AddWithValue("@office", u.Office);
                            sb.Parameters.AddWithValue("@tel", u.Tel);
                            sb.Parameters.AddWithValue("@fax", u.Fax);
                            sb.Parameters.AddWithValue("@email", u.Email);
                            sb.Parameters.AddWithValue("@title", u.Title);
                            sb.Parameters.AddWithValue("@department", u.Department);
                            sb.Parameters.AddWithValue("@company", u.Company);
                            sb.Parameters.AddWithValue("@displayname", u.DisplayName);
                            sb.Parameters.AddWithValue("@mobile", u.Mobile);
                            sb.ExecuteNonQuery();
                            sb.Parameters.Clear();
            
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
