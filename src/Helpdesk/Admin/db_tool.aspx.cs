/*
 * Runs database and file maintenance for administrators. One handler empties the application's
 * temp folder, and one truncates every user table not named in app_data/keep_db.txt. Another backs
 * the database up to a timestamped .bak file, and another runs the script app_data/<database
 * name>.sql batch by batch. The database name comes from the connection string returned by
 * Helper.GetCon, and all SQL except the script runs through DBHelper.Instance.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Text;
using System.IO;

namespace Helpdesk.Admin
{
    public partial class DB_Tool : AdmBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void btn_clear_ext_Click(object sender, EventArgs e)
        {







            string tempdir = Server.MapPath(AppHelper.GetAppPath()+"temp");

            if (Directory.Exists(tempdir))
            {

                // The recursive delete removes everything below temp; recreating the folder right
                // after leaves an empty temp directory in place.
                Directory.Delete(tempdir, true);

            }


            if (!(Directory.Exists(tempdir)))
            {

                Directory.CreateDirectory(tempdir);

            }

            Helper.Result(this, "操作成功");


        }


        protected void btn_del_ext_Click(object sender, EventArgs e)
        {


            string sql = GetTruncateSql();

            DBHelper.Instance.ExeNonquery(sql);

            Helper.Refresh();
       
        }


        public string GetTruncateSql()
        {

            string keepTables = System.IO.File.ReadAllText(Server.MapPath("~/app_data/keep_db.txt"));

            string sql = "";

            SqlDataReader rd = DBHelper.Instance.ExeDataReader(" select name from sysobjects where type='U' ");

            string tableName = "";

            while (rd.Read())
            {
                tableName = rd["name"].ToString().ToLower();

                // Names from sysobjects are lower-cased but the kept lines are only trimmed, so
                // keep_db.txt must list names in lower case: a line "users_users" keeps table
                // Users_Users, while a line "Users_Users" does not. Splitting a CRLF file on both
                // \r and \n yields empty entries, which match no table.
                if (keepTables.Split('\r', '\n').Select(l => l.Trim()).Contains(tableName))
                {




                }
                else
                {


                    // Every table not kept adds one statement, so two such tables give " truncate
                    // table a ; truncate table b ; ", sent as a single batch.
                    sql = sql + " truncate table " + tableName + " ; ";

                }
            }
            rd.Close();

            return sql;


        }


        protected void btn_back_ext_Click(object sender, EventArgs e)
        {


            if (!(Directory.Exists(Server.MapPath("../dbback"))))
            {

                Directory.CreateDirectory(Server.MapPath("../dbback"));

            }


            string backupFile = "../dbback/" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".bak";

            SqlConnection con = new SqlConnection(Helper.GetCon());
            // Database reads the catalog name from the connection string without opening the
            // connection.
            string dbname = con.Database;


            // The path is mapped on the web server but the file is written by the SQL Server
            // service, so the dbback folder must be reachable by that service at the same path.
            string sql = " use " + dbname + "; backup database " + dbname + " to disk='" + Server.MapPath(backupFile) + "'";


            DBHelper.Instance.ExeNonquery(sql);

            Helper.Result(this, "操作成功,请保存数据库,请到服务器dbback文件夹下查看bak文件");


        }



        protected void btn_install_ext_Click(object sender, EventArgs e)
        {
            SqlConnection conn = new SqlConnection(Helper.GetCon());

            string filepath = conn.Database + ".sql";
            try
            {

                using (StreamReader sr = new StreamReader(Server.MapPath("~/app_data/" + filepath)))
                {

                    conn.Open();
                    while (!sr.EndOfStream)
                    {
                        StringBuilder sb = new StringBuilder();
                        SqlCommand cmd = conn.CreateCommand();
                        while (!sr.EndOfStream)
                        {
                            string line = sr.ReadLine();
                            // SqlCommand cannot run the GO separator, so a line that is exactly
                            // GO, ignoring case and surrounding spaces, ends a batch and is not
                            // sent. A script of "create table t(...)", "GO", "insert ..."
                            // therefore runs as two commands.
                            if (line != null && line.ToUpper().Trim().Equals("GO"))
                            {
                                break;
                            }
                            else
                            {
                                sb.AppendLine(line);
                            }
                        }
                        cmd.CommandText = sb.ToString();
                        cmd.CommandTimeout = 3000;//seconds
                        cmd.ExecuteNonQuery();
                    }
                }
                Helper.Result(this, "操作成功");
            }
            catch (Exception ex)
            {
                // A failing batch stops the loop, and batches already run stay applied; the error
                // text is written straight into the response.
                System.Web.HttpContext.Current.Response.Write(
                string.Format("An error occured: {0}", ex.ToString()));
            }
            finally
            {
                if (conn != null)
                {
                    try
                    {
                        conn.Close();
                        conn.Dispose();
                    }
                    catch (Exception ex)
                    {
                        System.Web.HttpContext.Current.Response.Write(
                        string.Format("Could not close the connection.  Error was {0}", ex.ToString()));
                    }
                }
            }
        }

        protected void btn_alwayto_Click(object sender, EventArgs e)
        {
        }

        protected void btn_clear2_Click(object sender, EventArgs e)
        {
        }
    }
}
