/*
 * Edits the column mapping of one Excel template and rebuilds its .xlsx file. Page_Load lists
 * every column of the template's table in rpt_cols, next to any saved mapping. btn_save_Click
 * replaces all detail rows from the repeater's inputs. It then writes a header-only workbook under
 * ../template, named after the template, which the import page offers for download. Button1_Click
 * only clears the mappings.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Data;
using NPOI.HSSF.UserModel;
using System.IO;
using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;

namespace quote.Admin
{
    public partial class ExcelTemplate_Detail : System.Web.UI.Page
    {
        public string id = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            int parsedId;
            // A missing or non-numeric id becomes 0, so id is always an integer string that can be
            // concatenated into SQL; 0 matches no template.
            id = int.TryParse(Request.QueryString["id"], out parsedId) ? parsedId.ToString() : "0";
            if (!this.Page.IsPostBack)
            {
                string tblname = DBHelper.Instance.ExeScalar("select tblname from excelTemplate where id=" + id)?.ToString() ?? "";
                //获取表的所有列
               
                string sql = @"

select name,coldbname,colexcelname,isuse,excelId,req,orderid from (select name from SysColumns Where SysColumns.id=Object_Id('" + tblname.Replace("'", "''") + @"')) A
left join  (select * from excelTemplate_Detail where  excelId=" + id + @" ) B
on A.name=b.coldbname 
  ";

                DataSet ds = DBHelper.Instance.ExeDataSet(sql);
                
                rpt_cols.DataSource = ds;
                rpt_cols.DataBind();
            }



        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            DBHelper.Instance.ExeNonquery(" delete from excelTemplate_Detail where excelid=" + id);
            Helper.Result(this, "删除成功");
            

          

        }

        protected void btn_save_Click(object sender, EventArgs e)
        {

            string sql = "";
            // Everything is deleted and then re-inserted, so a column whose Excel name box is left
            // empty loses its mapping.
            DBHelper.Instance.ExeNonquery(" delete from excelTemplate_Detail where excelid=" + id);
            foreach (RepeaterItem item in rpt_cols.Items)
            {
                Label name = item.FindControl("name") as Label;
                TextBox txt = item.FindControl("colexcelname") as TextBox;
                TextBox txt_isuse = item.FindControl("txt_isuse") as TextBox;

                TextBox orderid = item.FindControl("orderid") as TextBox;

                string orderid_str = "0";
                decimal orderidValue;
                // Parsed with the invariant culture and no thousands separators: '2.5' gives 2.5,
                // while '1,5', blank or text falls back to 0.
                if (decimal.TryParse(orderid.Text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out orderidValue))
                {
                    orderid_str = orderidValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }


                if (txt.Text != "")
                {
                    // req is always stored as '0'; id and orderid_str are numeric, and the text
                    // fields have their quotes doubled.
                    sql = sql + " insert into excelTemplate_Detail ( coldbname,colexcelname,isuse,req,orderid, excelid) values ('" + name.Text.Replace("'", "''") + "','" + txt.Text.Replace("'", "''") + "','" + txt_isuse.Text.Replace("'", "''") + "','0'," + orderid_str + "," + id + " ); ";

                }
                

            }
            // All inserts go as one batch; when no column is mapped, the call is skipped.
            if (sql != "")
            {
                DBHelper.Instance.ExeNonquery(sql);
            }



            sql = "select excelname from excelTemplate where id=" + id;
                 string excelname=DBHelper.Instance.ExeScalar(sql)?.ToString()+".xlsx";
                // Header order follows orderid ascending, so orderid sets the column order of the
                // generated file.
                System.Data.DataSet ds = DBHelper.Instance.ExeDataSet(@"
select colExcelName from excelTemplate_Detail where excelId=" + id + @" order by orderid asc  ");


                string filepath = "../template/" + excelname;



        // XSSFWorkbook writes the .xlsx format, matching the extension used here and on the import
        // page.
        var   workbook = new XSSFWorkbook();


            NPOI.SS.UserModel.IFont font = workbook.CreateFont();
            font.FontName = "微软雅黑";
            font.FontHeightInPoints = 9;
            NPOI.SS.UserModel.IFont boldfont = workbook.CreateFont();
            boldfont.FontName = "微软雅黑";
            boldfont.FontHeightInPoints = 9;
            boldfont.Boldweight = (short)FontBoldWeight.Bold;



            NPOI.SS.UserModel.ICellStyle cs = workbook.CreateCellStyle();
            cs.SetFont(font);
            NPOI.SS.UserModel.ICellStyle cs_bold = workbook.CreateCellStyle();
            cs_bold.SetFont(boldfont);

            NPOI.SS.UserModel.ISheet sheet1 = workbook.CreateSheet("导入模板");


            // Only a header row is written, one bold cell per mapped Excel name; these texts are
            // what the import page matches against colExcelName.
            var headerRow = sheet1.CreateRow(0);

            int colindex = 0;
            foreach (System.Data.DataRow  dr in ds.Tables[0].Rows)
            {
                NPOI.SS.UserModel.ICell cell = headerRow.CreateCell(colindex);
                cell.CellStyle = cs_bold;
                cell.SetCellValue(dr["colExcelName"].ToString());
                colindex++;
            } 




            // File.Create replaces any earlier template with the same name.
            System.IO.FileStream file = File.Create(HttpContext.Current.Server.MapPath(filepath));

            workbook.Write(file);
            file.Close();

            // The redirect issues a fresh GET, so Page_Load rebinds the repeater from the saved
            // rows.
            Response.Redirect("exceltemplate_detail.aspx?id=" + id);

        }


    }
}
