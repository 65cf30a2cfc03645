/*
 * Synchronises the local users table with Active Directory. Do reads search terms from
 * app_data/ad.xml, looks up the matching directory users for each, and inserts or updates their
 * rows. Along the way it collects every directory user name in adUsernames. When del=1 it then
 * deletes local users missing from that list, and it always ends by rebuilding the department
 * table. It runs from the button or, when the query has from=exe, on any page load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.IO;
using System.Collections;
using System.Data;

namespace oa.admin
{
    public partial class UserTb_ad : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.QueryString["from"] == "exe")
            {
                this.Do();
                lbl_result.Text = "操作成功";
            }
        }

        protected void tb_user_Click(object sender, EventArgs e)
        {
            this.Do();
        }
        /// <summary>
        /// Filled by Do across all lines and read by DeleteUsersNotInAd, so the deletion must come
        /// after the loop; each request's page instance starts with it empty.
        /// </summary>
        ArrayList adUsernames = new ArrayList();
        public void Do()
        {

            // The file is read as plain text, one entry per line with fields split by semicolons.
            // Only the second field, trimmed and lower-cased, is used as the search term, and
            // lines without one are skipped.
            string[] lines = File.ReadAllLines(Server.MapPath("~/app_data/ad.xml"));

            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];

                if (line != "")
                {
                    string[] fields = line.Split(';');

                    if (fields.Length > 1 && fields[1].Trim().ToLower() != "")
                    {
                        List<ADUserInfo> list = ADHelper.SearchAdUsers("", fields[1].Trim().ToLower());
                        // One connection per line is opened here and closed in finally, even when
                        // an upsert throws; the 900-second timeout applies to each statement.
                        SqlConnection sqlCon = new SqlConnection(Helper.GetCon());
                        SqlCommand sqlCmd = new SqlCommand();
                        sqlCmd.Connection = sqlCon;
                        sqlCmd.CommandTimeout = 900;
                        sqlCon.Open();
                        try
                        {
                        foreach (ADUserInfo user in list)
                        {
                            adUsernames.Add(user.Username);

                            // Existing users are matched by username and updated; mobile is
                            // written only when the row is inserted.
                            sqlCmd.CommandText =
                            @"

                if(not exists( select * from users_users where username=@username ))
                begin  
                   INSERT INTO users_users(username,city,office,tel,fax,email,title,department,company,displayname,mobile)
                   values(@username,@city,@office,@tel,@fax,@email,@title,@department,@company,@displayname,@mobile) 
                end
 
                else
                begin
                  update users_users set city=@city,office=@office,tel=@tel,fax=@fax,email=@email,title=@title,department=@department,company=@company,displayname=@displayname where username=@username
                end
  
               "
                            ;
                            sqlCmd.Parameters.AddWithValue("@username", user.Username);
                            sqlCmd.Parameters.AddWithValue("@city", user.City);
                            sqlCmd.Parameters.AddWithValue("@office", user.Office);
                            sqlCmd.Parameters.AddWithValue("@tel", user.Tel);
                            sqlCmd.Parameters.AddWithValue("@fax", user.Fax);
                            sqlCmd.Parameters.AddWithValue("@email", user.Email);
                            sqlCmd.Parameters.AddWithValue("@title", user.Title);
                            sqlCmd.Parameters.AddWithValue("@department", user.Department);
                            sqlCmd.Parameters.AddWithValue("@company", user.Company);
                            sqlCmd.Parameters.AddWithValue("@displayname", user.DisplayName);

                            sqlCmd.Parameters.AddWithValue("@mobile", user.Mobile);
                            sqlCmd.ExecuteNonQuery();

                            // The command is reused for every user, so its parameters must be
                            // cleared. Otherwise the second user's @username would be added as a
                            // duplicate name and the next execute would fail.
                            sqlCmd.Parameters.Clear();

                        }
                        }
                        finally
                        {
                            sqlCon.Close();
                        }
                    }
                }
            }


            // With an empty adUsernames list, every local user is in the difference and is
            // deleted.
            if (Request.QueryString["del"] == "1")
            {
                DeleteUsersNotInAd();
            }

            ExeDept();



        }


        public void ExeDept()
        {
            // The department list is rebuilt from the distinct non-empty departments of users. The
            // cached copies are then removed so the old lists are not served.
            string sql =
                @"
            truncate table users_dept
            insert into users_dept(catname)
            select distinct Department from users_users where  Department!='' 
            ";

            DBHelper.Instance.ExeNonquery(sql);
            Cache.Remove("deptstring");
            Cache.Remove("dept");
        }



        /// <summary>
        /// 删除ad集合出不存在的用户
        /// </summary>
        public void DeleteUsersNotInAd()
        {
            DataSet localUsers = DBHelper.Instance.ExeDataSet(" select username from users_users ");
            ArrayList localArray = new ArrayList();
            
            foreach (DataRow dr in localUsers.Tables[0].Rows) { localArray.Add(dr["username"].ToString()); }
   
            String[] localNames = (String[])localArray.ToArray(typeof(string));
            String[] adNames = (String[])adUsernames.ToArray(typeof(string));

            // Names are compared ignoring case, and Except yields each local name once.
            var diff = localNames.Except(adNames, StringComparer.OrdinalIgnoreCase);

            // The fixed first and last entries keep the IN list valid. With no differences it
            // reads in ('-1' , '-2'), and with one name bob it reads in ('-1' ,'bob', '-2').
            String sql=" delete from users_users where username in ('-1'  "; 

            foreach (string username in diff){  sql+=" ,'"+username.Replace("'", "''")+"'" ;}

            sql += ",  '-2' ) ";
            DBHelper.Instance.ExeNonquery(sql); 

        }



    }
}
