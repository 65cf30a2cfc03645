/*
 * Exports the table named by the tbl query value to an .xlsx file and redirects the browser to
 * that file under ../temp. The columns and headers come from the table's template mapping, in
 * orderid order.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Data;


namespace quote.Admin
{
    public partial class ExcelTemplate_Export : System.Web.UI.Page
    {
        public string tbl = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            tbl = Server.UrlDecode(Request.QueryString["tbl"]);
        }

        protected void Button1_Click(object sender, EventArgs e)
        {
           
            DataSet ds_cfg = DBHelper.Instance.ExeDataSet("select colExcelName, colDbname from excelTemplate inner join excelTemplate_Detail on excelTemplate.id=excelTemplate_Detail.excelid where tblname='" + (tbl ?? "").Replace("'", "''") + "' order by orderid asc "
             );
            string sql = " select ";
            foreach (System.Data.DataRow dr in ds_cfg.Tables[0].Rows)
            {
                // Each mapping becomes '[dbcolumn] [excel name]', an alias, so the sheet headers
                // are the template's Excel names; e.g. colDbname code and colExcelName Product
                // Code give [code] [Product Code].
                sql = sql + " [" + dr["colDbname"].ToString().Replace("]", "]]") + "]  [" + dr["colExcelName"].ToString().Replace("]", "]]") + "],"; 
            }
            if (sql.EndsWith(",")) sql = sql.Substring(0, sql.Length - 1);
            sql = sql + " from [" + (tbl ?? "").Replace("]", "]]") + "]";
            DataSet ds = DBHelper.Instance.ExeDataSet(sql);

            string filepath ="../temp/" + Guid.NewGuid().ToString()+".xlsx";

            ExcelHelper.TableToExcel(ds.Tables[0], filepath);
            Response.Redirect(filepath);


        }
    }
}
