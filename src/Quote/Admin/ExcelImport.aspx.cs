/*
 * Imports rows from an uploaded Excel file into the database table named by the tbl query value,
 * using the column mapping stored in excelTemplate and excelTemplate_Detail. Page_Load reads
 * dbkey, excelkey and tbl on every request and, on first load, shows a link to the template file.
 * Button1_Click saves the upload to a temp file and reads it into a DataTable through ExcelHelper.
 * It keeps only the Excel columns that have a mapping, optionally empties the table, then hands
 * the rows and the mapping to ImportData. ImportData matches each row's excelkey cell against the
 * dbkey column to choose between an insert and an update.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Security;

using System.Web.UI.HtmlControls;

using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using NPOI.HSSF.UserModel;
using System.Data.OleDb;
using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;


namespace quote.Admin
{
    public partial class ExcelImport : System.Web.UI.Page
    {
        /// <summary>
        /// Name of the database column that decides whether a row already exists; ImportData
        /// compares it with each row's excelkey cell.
        /// </summary>
        public string dbkey = "";
        /// <summary>
        /// Excel column header whose cell value is each row's lookup key; it is used as given,
        /// without the trimming and lowercasing applied to mapped columns.
        /// </summary>
        public string excelkey = "";
        /// <summary>
        /// Target table name; it is bracketed by SqlName or quoted by SqlText wherever it enters
        /// SQL.
        /// </summary>
        public string tbl = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            // These are read on every request, postbacks included, because Button1_Click relies on
            // the fields being set when it runs.
            dbkey = Server.UrlDecode(Request.QueryString["dbkey"]);
            excelkey = Server.UrlDecode(Request.QueryString["excelkey"]);
            tbl = Server.UrlDecode(Request.QueryString["tbl"]);
            if (!this.Page.IsPostBack)
            {

                // When no template row exists for the table, the scalar is null and excelname
                // becomes empty, so the link points at a file named only .xlsx.
                string excelname = DBHelper.Instance.ExeScalar("select excelname from excelTemplate where tblname='" + SqlText(tbl) + "'")?.ToString() ?? "";
                lbl_exceltemplate.Text = "<a href='../template/"+HttpUtility.HtmlEncode(excelname)+".xlsx'>下载模板</a>";
            }
        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            string fileAddr="";
            if (FileUpload1.HasFile)
            {
                // Only .xls and .xlsx pass, in any letter case; any other file, or a click with no
                // file, returns without a message.
                string extension = System.IO.Path.GetExtension(FileUpload1.PostedFile.FileName) ?? "";
                if (!string.Equals(extension, ".xls", StringComparison.OrdinalIgnoreCase) && !string.Equals(extension, ".xlsx", StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
                // A timestamp plus a GUID keeps names unique, so two uploads in the same second
                // cannot overwrite each other.
                fileAddr = "../temp/" + DateTime.Now.ToString("yyyyMMddHHmmss") + Guid.NewGuid().ToString("N") + extension;
                FileUpload1.SaveAs(Server.MapPath(fileAddr));
            }
            else
            {
                return;
            }

            DataTable dt = ExcelHelper.ExcelToTable(fileAddr);//计算出excle中的列名

            Dictionary<string, string> dic = new Dictionary<string, string>();
            foreach (DataColumn column in dt.Columns)
            {
                if (column.ColumnName.Trim() != "")
                {
                    // Headers are trimmed and lowercased so matching with the template ignores
                    // case, e.g. ' Code ' becomes 'code'; two headers that normalize to the same
                    // text make Add throw.
                    dic.Add(column.ColumnName.Trim().ToLower(), "");
                }
            }

            Dictionary<string, string> dic_cfg = new Dictionary<string, string>();
            DataSet ds_cfg = DBHelper.Instance.ExeDataSet("select colExcelName, colDbname from excelTemplate inner join excelTemplate_Detail on excelTemplate.id=excelTemplate_Detail.excelid where tblname='" + SqlText(tbl) + "'");
            foreach (System.Data.DataRow dr in ds_cfg.Tables[0].Rows)
            {
                if (dr["colExcelName"].ToString().Trim() != "")
                {
                    // The template's Excel names get the same normalization and map to their
                    // database column names; a duplicate Excel name in the template also makes Add
                    // throw.
                    dic_cfg.Add(dr["colExcelName"].ToString().Trim().ToLower(), dr["colDbname"].ToString());
                }
            }

            // Only columns present in both the file and the template take part; extra file
            // columns, and template columns absent from the file, are ignored.
            IEnumerable<string> intersectKeys = dic.Keys.Intersect(dic_cfg.Keys);

            Dictionary<string, string> columnMap = new Dictionary<string, string>();
            foreach (string str in intersectKeys)
            {
                columnMap.Add(str, dic_cfg[str]);
            }

            // Stops before any data is changed when nothing matches, for example when the file
            // belongs to another template.
            if (columnMap.Count == 0)
            {
                Helper.Result(this, "Excel中没有与模板对应的列");
                return;
            }
            if (cb_del.Checked)//删除原数据，在文件读出并与模板对上之后
            {
                DBHelper.Instance.ExeNonquery(" truncate table " + SqlName(tbl));
            }

            ImportData(dt, columnMap);
            // Runs only after ImportData returns; a failed delete is ignored so that it cannot
            // hide a finished import.
            try { System.IO.File.Delete(Server.MapPath(fileAddr)); }
            catch { }
            Helper.Result(this, "导入成功");


        }




       
        /// <summary>
        /// Sends one batch per row that inserts the row when no row has its key and otherwise
        /// updates the mapped columns. With dbkey code, excelkey Code and the mapping code→code,
        /// name→name, the row (A1, Bolt) becomes: if not exists (select * from [tbl] where
        /// [code]='A1') begin insert into [tbl] ([code],[name]) values ('A1','Bolt') end else begin
        /// update [tbl] set [code]='A1',[name]='Bolt' where ... end.
        /// </summary>
        public void ImportData(DataTable dtSource, Dictionary<string, string> dic  )
        {

            SqlConnection sc = new SqlConnection(Helper.GetCon());
            SqlCommand cmd = new SqlCommand();

            cmd.Connection = sc;

            // One connection serves every row; the finally closes it even when a row throws, and
            // rows already executed stay written.
            sc.Open();
            try
            {

            string keyValue = "";
            string sql = "";
            foreach (DataRow dr in dtSource.Rows)
            {
                keyValue = dr[excelkey].ToString();
                




                sql = "if ( not exists ( select * from " + SqlName(tbl) + " where " + SqlName(dbkey) + "='" + SqlText(keyValue) + "' ))  begin insert into " + SqlName(tbl) + " (";



                foreach (KeyValuePair<string, string> kv in dic)
                {
                    // Columns mapped to id or uid are left out of both the insert and the update,
                    // so those values are never taken from the file.
                    if (kv.Value != "id" && kv.Value != "uid")
                    {
                        sql = sql + SqlName(kv.Value) + ",";

                    }
                }
                if (sql.EndsWith(",")) sql = sql.Substring(0, sql.Length - 1);//去掉最后一个“，”
                sql = sql + " )    values (";

                foreach (KeyValuePair<string, string> kv in dic)
                {
                    if (kv.Value != "id" && kv.Value != "uid")
                    {
                        sql = sql + "'" + SqlText(dr[kv.Key].ToString()) + "',";

                    }
                }
                if (sql.EndsWith(",")) sql = sql.Substring(0, sql.Length - 1);//去掉最后一个“，”
                sql = sql + " )  end ";

                sql = sql + " else  begin  update " + SqlName(tbl) + " set  ";

                foreach (KeyValuePair<string, string> kv in dic)
                {
                    if (kv.Value != "id" && kv.Value != "uid")
                    {
                        sql = sql + SqlName(kv.Value) + "='" + SqlText(dr[kv.Key].ToString()) + "',";
                    }
                }
                if (sql.EndsWith(",")) sql = sql.Substring(0, sql.Length - 1);//去掉最后一个“，”
                sql = sql + "  where " + SqlName(dbkey) + "='" + SqlText(keyValue) + " ' ";
                sql=sql+" end ";

              cmd.CommandText = sql;
                cmd.ExecuteNonQuery();



            }
            }
            finally
            {
                sc.Close();
            }
        }

        /// <summary>
        /// Brackets a SQL identifier and doubles any ], e.g. a]b becomes [a]]b]; null gives [].
        /// </summary>
        private static string SqlName(string name)
        {
            return "[" + (name ?? "").Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Doubles single quotes for a SQL string literal, e.g. O'Neil becomes O''Neil; null
        /// becomes empty.
        /// </summary>
        private static string SqlText(string value)
        {
            return (value ?? "").Replace("'", "''");
        }
    }
}
