/*
 * Exports one of several fixed lists (suppliers, products, users, departments, categories, prices)
 * to an Excel file. Page_Load picks a title and a query from the types query-string value on every
 * request, postbacks included, so Button1_Click runs the query chosen by the current URL and the
 * hidden field only echoes it. The button writes the result through ExcelHelper.TableToExcel under
 * a GUID name in ../temp and redirects the browser to that file. TableToExcel2 is a separate
 * writer that also adds drop-down lists fed by categories and parameters.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.IO;
using NPOI.HSSF.Util;
using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using NPOI.POIFS.FileSystem;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using NPOI.XSSF.Util;
using NPOI.XWPF.UserModel;
using ICell = NPOI.SS.UserModel.ICell;
using NPOI.OpenXml4Net.OPC;

namespace helpdesk.helpdesk
{
    public partial class Export_Data : System.Web.UI.Page
    {
        /// <summary>
        /// Set by Page_Load on each request; it stays empty when the types value matches no case or
        /// the user is not signed in.
        /// </summary>
        private string sql = "";
        private string title = "";
        private string types = "";
        protected void Page_Load(object sender, EventArgs e)
        {

            types = Request.QueryString["types"];



            if (!Request.IsAuthenticated)
            {
                // Anonymous visitors get the page without the export button, and no query is
                // chosen for them.
                Button1.Visible = false;
            }
            else
            {


                // Matching is exact and case-sensitive; an unknown types value sets neither a
                // title nor a query.
                switch (types)
                {
                    case "supplylist":

                        title = "导出供应商列表";

                        // The column aliases become the DataTable column names and so the
                        // spreadsheet headers.
                        sql = @"
               select ID, 
  
supplyname  AS 供应商名称,
supplycode as 商户编号VNR,
contactname as 供应商联系人,
mobile as  联系手机,
email as 联系邮件,

tel as 固定电话,
fax as 商户传真,
purchaseuser as 公司采购人,

website as 商户网站,
incoterm as 商务术语incoterm ,
groupname as 所属分组,
paycircle as 账期,
bankusername as 银行名称,
banknum as 银行账号,
payment as 付款方式,
invoicetype as 发票类型,
taxrate as 税率,

address 商户地址,
note as 商户备注

 from purchase_supply   ";


                        break;

                    case "productlist":

                        title = "导出物品列表";
                        // Products are rows with iscat 0. The left join adds each product's
                        // top-level category name through parentid, keeping products with no
                        // match, and rows sort by that name, then code, then name.
                        sql = @"
      SELECT 
  Cat1Name 物料分类, 
 P.id AS ProId, 
 
 P.catname AS 物料名称, 
 P.code AS 物料编号, 
 P.piece AS 单位,
 
 
 P.spec AS 规格型号, 
 P.price AS 参考价格, 
 P.currency AS 货币, 
 
 
 P.leadtime AS [交货期], 

 P.Moq as 最小库存MOQ,
 
 P.shipmethod AS 运输方式, 
 P.enname AS 英文名, 
 P.taxrate AS 税率, 
  
 P.supplycode AS [供应商号], 
 P.supplyname AS 供应商名,
 P.supplyprocode AS 供应商料号,
 
 P.pricenote as 价格备注,
 
 P.manufacturer 制造商,
 P.mpn 制造商编号, 
 
 P.note AS 备注

 FROM purchase_categories P 
 left Join (select distinct Cat1Id, Cat1Name from v_cat) v_cat
 on P.parentid=v_cat.Cat1Id   where iscat=0      order by  Cat1Name asc , p.code asc ,p.catname asc 

";
                        break;

                    case "users":

                        title = "导出系统用户列表";

                        sql = @"
 
         select UID, UserName 登录名, displayName as 显示名, StaffCode as 员工号, Tel as 电话, fax 传真, email 邮件,Title as 职务, Department 部门, sex as 性别, Company as 公司组织 from  users_users  order by UserName asc 
";



                        break;

                    case "dept":


                        title = "导出系统部门列表";

                        sql = @"
 
         select  id, catname as 部门名称 from users_dept ";


                        break;


                    case "cat":

                        title = "导出物品分类";

                        sql = "select cat1name as 一级分类 , cat2name as 二级分类 from v_cat ";


                        break;

                    case "price":

                        title = "导出物品价格";
 
 
                        
                        
                        // The CASE turns a defaults value of '1' into a fixed marker text and
                        // anything else into an empty string.
                        sql = @" select 
supplycode 供应商编号Vnr,
supplyname 供应商名称,
code 物品编号,
catname 物品名称,
spec 规格,
price 价格,
currency 货币,
note as 价格说明,
 
(
CASE defaults
WHEN '1' THEN '是'
ELSE '' END ) as 默认供应商 

 from v_price order  by supplycode asc  ";



                        break;


                }

                lbl_title.Text = title;
                hf_sql.Value = sql;
            }
        }


        protected void Button1_Click(object sender, EventArgs e)
        {


            string tempdir = "../temp";

            // The path is mapped relative to this page, one level above its folder, and the folder
            // is created on first use.
            if (!(Directory.Exists(Server.MapPath(tempdir))))
            {

                Directory.CreateDirectory(Server.MapPath(tempdir));

            }

            // A new GUID gives each export its own file name, so two exports never write to the
            // same file.
            var filename = Guid.NewGuid().ToString();
            DataSet ds=DBHelper.Instance.ExeDataSet(sql);

            // Only the first table of the result set is exported.
            ExcelHelper.TableToExcel(ds.Tables[0], "../temp/" + filename + ".xlsx");


            // The browser fetches the workbook as a static file from the same relative path it was
            // written to.
            Response.Redirect("../temp/" + filename + ".xlsx");

        }







        /// <summary>
        /// Writes table to an .xlsx file at the virtual path filename. The sheet gets a bold header
        /// row of column captions, then one text row per data row, plus list validations on fixed
        /// columns for the rows below the header.
        /// </summary>
        public static void TableToExcel2(DataTable table, string filename, string sheetname)
        {
            //创建Excel文件的对象
            XSSFWorkbook book = new XSSFWorkbook();

            IFont bodyfont = book.CreateFont();
            bodyfont.FontName = "微软雅黑";
            bodyfont.FontHeightInPoints = 9;

            IFont headerfont = book.CreateFont();

            headerfont.FontName = "微软雅黑";
            headerfont.FontHeightInPoints = 9;
            // Header and body fonts differ only in weight; both are 9 points.
            headerfont.Boldweight = (short)FontBoldWeight.Bold;

            ICellStyle Bodystyle = book.CreateCellStyle();


            Bodystyle.SetFont(bodyfont);

            ICellStyle headerstyle = book.CreateCellStyle();

            headerstyle.SetFont(headerfont);


            ISheet sheet = book.CreateSheet(sheetname);

            // Row 0 holds the captions, which default to the column names when no caption is set,
            // so data and validations start at row 1.
            IRow _row = sheet.CreateRow(0);

            foreach (DataColumn column in table.Columns)
            {
          

                    ICell _cell1 = _row.CreateCell(column.Ordinal);
                    _cell1.CellStyle = headerstyle;

                    _cell1.SetCellValue(column.Caption);



            }


             
            //一级目录
             
            

            ArrayList CategoryList = new ArrayList();     
            // Top-level categories are the category rows with parentid 0; they feed the list on
            // column A.
            DataSet cat = DBHelper.Instance.ExeDataSet(" select  catname from purchase_categories where iscat=1 and parentid=0 ");
            foreach (DataRow dr in cat.Tables[0].Rows)
            {
                CategoryList.Add(dr["catname"]);
            }


            IDataValidationHelper validationHelper = sheet.GetDataValidationHelper();			
             			
            // The arguments are first row, last row, first column and last column, all zero-based:
            // (1, 8000, 0, 0) covers cells A2 to A8001.
            CellRangeAddressList regions = new CellRangeAddressList(1, 8000, 0, 0);				
			
			
            IDataValidationConstraint listConstraint = validationHelper.CreateFormulaListConstraint("CHOICES");			
						
				
				
            // The catname values arrive as objects, and the typed ToArray needs every one to be a
            // string, so a null name, read as DBNull, throws InvalidCastException.
            listConstraint.ExplicitListValues=((string[])(CategoryList.ToArray(typeof (string))));				
			
				
			
            IDataValidation listValidation = validationHelper.CreateValidation(listConstraint, regions);				
			
				
			
            sheet.AddValidationData(listValidation);

            //==========================================

            regions = new CellRangeAddressList(1, 8000, 1,1);

			
			
            CategoryList = new ArrayList();


            // Every category row with a nonzero parentid, at any depth, feeds the list on column
            // B.
            cat = DBHelper.Instance.ExeDataSet(" select  catname from purchase_categories where iscat=1 and parentid!=0 ");
            foreach (DataRow dr in cat.Tables[0].Rows)
            {
                CategoryList.Add(dr["catname"]);
            }

            listConstraint = validationHelper.CreateFormulaListConstraint("CHOICES");
						
				
				
            listConstraint.ExplicitListValues=((string[])(CategoryList.ToArray(typeof (string))));			
			
				
			
            listValidation = validationHelper.CreateValidation(listConstraint, regions);				
			
				
			
            sheet.AddValidationData(listValidation);


            //==============设置单位==================================

            regions = new CellRangeAddressList(1, 8000, 6, 6);

            CategoryList = new ArrayList();

            // The paramname values of the unit parameter rows feed the list on column G.
            DataView cate = Param.GetParam("unit");

            foreach (DataRowView dr in cate)
            {
                CategoryList.Add(dr["paramname"]);
            }

            listConstraint = validationHelper.CreateFormulaListConstraint("CHOICES");


            listConstraint.ExplicitListValues=((string[])(CategoryList.ToArray(typeof (string))));

            listValidation = validationHelper.CreateValidation(listConstraint, regions);



            sheet.AddValidationData(listValidation);



            //========================================
            
            
            
            //======================设置货币=========================
            

            regions = new CellRangeAddressList(1, 65535, 8, 8);

            CategoryList = new ArrayList();

            // Currency values feed column I, and this list reaches row 65536 rather than row 8001.
            cate = Param.GetParam("currency");

            foreach (DataRowView dr in cate)
            {
                CategoryList.Add(dr["paramname"]);
            }

            listConstraint = validationHelper.CreateFormulaListConstraint("CHOICES");


            listConstraint.ExplicitListValues=((string[])(CategoryList.ToArray(typeof (string))));

            listValidation = validationHelper.CreateValidation(listConstraint, regions);



            sheet.AddValidationData(listValidation);

            //====================================货币

            //======================设置物流方式=========================

            regions = new CellRangeAddressList(1, 65535, 11, 11);

            CategoryList = new ArrayList();

            // Shipping-method values feed column L, again down to row 65536.
            cate = Param.GetParam("shipmethod");

            foreach (DataRowView dr in cate)
            {
                CategoryList.Add(dr["paramname"]);
            }

            listConstraint = validationHelper.CreateFormulaListConstraint("CHOICES");


            listConstraint.ExplicitListValues=((string[])(CategoryList.ToArray(typeof (string))));

            listValidation = validationHelper.CreateValidation(listConstraint, regions);



            sheet.AddValidationData(listValidation);

            //====================================物流方式






            int rowIndex = 1;

            foreach (DataRow row in table.Rows)
            {
                IRow datarow = sheet.CreateRow(rowIndex);

                datarow.HeightInPoints = 20;


                //给这一行的每一个单元格赋值
                foreach (DataColumn column in table.Columns)
                {
                    //创建这一行的每一个单元格
                    ICell _cel = datarow.CreateCell(column.Ordinal);

                            // Every value is written as text through ToString, so numbers stay
                            // strings in the sheet and DBNull becomes an empty string.
                            _cel.SetCellValue(row[column].ToString());
                    _cel.CellStyle = Bodystyle;

                }

                rowIndex++;

            }

            //创建Excel文件

            FileStream file = File.Create(System.Web.HttpContext.Current.Server.MapPath(filename));
            // File.Create overwrites an existing file of the same name, and the whole workbook is
            // written before the stream is closed.
            book.Write(file);
            file.Close();

        }



      


    }
}
