/*
 * Imports an uploaded spreadsheet into one of several purchasing tables, chosen by the types query
 * value. Page_Load runs first on every request and sets the title, the target table (copied into
 * hf_tablename) and, for supplier lists, the spreadsheet-to-column mapping in list. Button1_Click
 * opens one connection and, when delete is ticked, one transaction. It saves the upload and clears
 * old rows, then hands off to ImportProduct, ImportPrice or a bulk copy. Exec, BulkCopy and the
 * two import methods all use the shared conn and tran fields, so they only work while
 * Button1_Click holds them open.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text;

namespace helpdesk.helpdesk
{
    public class Import_Data : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected HiddenField hf_tablename;
        protected Label lbl_title;
        protected FileUpload FileUpload1;
        protected CheckBox cb_del;
        protected Button Button1;
        protected Button Button2;

        string title = "";

        string types = "";

        /// <summary>
        /// Destination for both the truncate and the bulk copy. It stays empty for productlist and
        /// cat, and for any types value not in the switch.
        /// </summary>
        string tablename = "";

        // The import's connection. With delete ticked, the delete and the import run in one
        // transaction on it, so an import that fails leaves the old data in place.
        SqlConnection conn;
        /// <summary>
        /// Null unless delete is ticked. Every command and the bulk copy pass this value, because
        /// SqlClient rejects a command on conn that omits a pending local transaction.
        /// </summary>
        SqlTransaction tran;

        /// <summary>
        /// ASP.NET runs Page_Load before control event handlers, including on the import postback.
        /// So list, tablename and hf_tablename are always set up again for the click that uses
        /// them, and list starts empty because each request gets a new page object.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            types = Request.QueryString["types"];
            // Example: types "price" gives "../template/price_template.xlsx". A missing types
            // value gives "../template/_template.xlsx".
            templte = "../template/" + types + "_template.xlsx";
            switch (types)
            {
                case "supplylist":
                    title = "导入供应商数据";
                    tablename = "purchase_supply";
                    // Each pair is {database column, spreadsheet header}. BulkCopy maps from the
                    // header in element 1 to the column in element 0.
                    list.Add(new string[] { "id", "ID" });
                    list.Add(new string[] { "supplyname", "供应商名称" });
                    list.Add(new string[] { "supplycode", "商户编号VNR" });
                    list.Add(new string[] { "contactname", "供应商联系人" });
                    
                    list.Add(new string[] { "mobile", "联系手机" });
                    list.Add(new string[] { "email", "联系邮件" });
                    list.Add(new string[] { "tel", "固定电话" });
                    list.Add(new string[] { "fax", "商户传真" });
                    list.Add(new string[] { "purchaseuser", "公司采购人" });
                    list.Add(new string[] { "website", "商户网站" });
                    list.Add(new string[] { "incoterm", "商务术语incoterm" });
                    list.Add(new string[] { "groupname", "所属分组" });
                    list.Add(new string[] { "paycircle", "账期" });
                    list.Add(new string[] { "bankusername", "银行名称" });
                    list.Add(new string[] { "banknum", "银行账号" });
                    list.Add(new string[] { "payment", "付款方式" });
                    list.Add(new string[] { "invoicetype", "发票类型" });
                    list.Add(new string[] { "taxrate", "税率" });
                    list.Add(new string[] { "address", "商户地址" });
                    list.Add(new string[] { "note", "商户备注" });
                    break;


                case "productlist":
                    title = "导入物料";
                    break;

                case "cat":
                    title = "导入物料分类";
                    break;


                case "price":
                    title = "导入物品价格和供应商关系";
                    tablename = "purchase_supply_product";
                    break;
                 
            }

            // Later steps read the table name back from this hidden field, not from the tablename
            // field.
            hf_tablename.Value = tablename;
            lbl_title.Text = title;
        }
        /// <summary>
        /// The order is: open the connection, start the optional transaction, save the file, delete
        /// old data, import, then commit. Leaving the using block disposes conn, which also ends
        /// any transaction that was not committed.
        /// </summary>
        protected void Button1_Click(object sender, EventArgs e)
        {
            string path = "";
            using (conn = new SqlConnection(Helper.GetCon()))
            {
            conn.Open();
            tran = cb_del.Checked ? conn.BeginTransaction() : null;
            //1 上传文件
            if (FileUpload1.HasFile)
            {
                // The name is a 14-digit timestamp, 32 hex digits from a new GUID, and the checked
                // extension. Example: "x.XLS" keeps ".XLS", while "x.csv" becomes ".xlsx".
                path = "../temp/" + DateTime.Now.ToString("yyyyMMddHHmmss") + Guid.NewGuid().ToString("N") + GetSpreadsheetExtension(FileUpload1.PostedFile.FileName);
                FileUpload1.SaveAs(Server.MapPath(path));
                //先删除数据
                if (cb_del.Checked)
                {

                    // For products, only item rows (iscat=0) are deleted. Category rows stay,
                    // because ImportProduct can only insert items whose category it finds in
                    // v_cat.
                    if (types == "productlist")
                    {
                        Exec(" delete from purchase_categories where iscat=0;  ");
                    }
                    else
                    {
                        // Every other type empties the whole table named in the hidden field.
                        Exec(" truncate table  " + hf_tablename.Value);
                    }
                }
            }



            if (types == "productlist")
            {
                ImportProduct();
            }
            else if (types == "price")
            {
                //价格
                ImportPrice();
            }
            else
            {
                //2执行导入到数据库
                DataTable dt = ExcelHelper.ExcelToTable(path);
                // This branch relies on the column pairs filled in Page_Load. Only supplylist adds
                // any, so other types reach BulkCopy with an empty mapping list.
                BulkCopy(hf_tablename.Value, dt);
                Helper.Result(this, "操作成功");
            }
            // Commit is reached only after the import methods return. An exception anywhere above
            // skips it, and the delete is discarded along with any partial import.
            if (tran != null) tran.Commit();
            }
        }

        /// <summary>
        /// Runs one non-query on the shared connection inside tran, which may be null. The
        /// parameters must not already belong to another command's collection, because SqlClient
        /// refuses to add a parameter to a second collection.
        /// </summary>
        void Exec(string sql, params SqlParameter[] ps)
        {
            using (SqlCommand cmd = new SqlCommand(sql, conn, tran))
            {
                cmd.Parameters.AddRange(ps);
                cmd.ExecuteNonQuery();
            }
        }
      


        /// <summary>
        /// Filled by Page_Load and read only by BulkCopy. Element 0 of each pair is the destination
        /// column, and element 1 is the source header.
        /// </summary>
        List<string[]> list = new List<string[]>();
        /// <summary>
        /// Copies dtData into strTableName on conn within tran. When list is empty, no mappings are
        /// added and SqlBulkCopy matches columns by position instead of by name.
        /// </summary>
        public void BulkCopy(string strTableName, DataTable dtData)
        {

            using (System.Data.SqlClient.SqlBulkCopy bulkcopy = new System.Data.SqlClient.SqlBulkCopy(conn, System.Data.SqlClient.SqlBulkCopyOptions.Default, tran))
            {
                bulkcopy.DestinationTableName = strTableName;
                for (int i = 0; i < list.Count; i++)
                {
                    bulkcopy.ColumnMappings.Add(list[i][1], list[i][0]);
                }
                
                bulkcopy.WriteToServer(dtData);
                bulkcopy.Close();
            }
        }



        /// <summary>
        /// Saves its own copy of the upload and reads it into a table. For each row, it updates the
        /// item found by the pair (cat1str, code) or inserts a new item under the category named by
        /// cat1str. Rows whose category exists nowhere are skipped without notice.
        /// </summary>
        public void ImportProduct()
        {
            string path = "";
            //1 上传文件
            if (FileUpload1.HasFile)
            {
                path = "../temp/" + DateTime.Now.ToString("yyyyMMddHHmmss") + Guid.NewGuid().ToString("N") + GetSpreadsheetExtension(FileUpload1.PostedFile.FileName);
                FileUpload1.SaveAs(Server.MapPath(path));
            }
            //2执行导入到数据库
            DataTable dt = ExcelHelper.ExcelToTable(path);
            //excel中的 物料分类 在系统中必须已经有，如果没有的话需要自己先添加。
            DataTable catTable = DBHelper.Instance.ExeDataSet("select * from v_cat").Tables[0];


            StringBuilder sb = new StringBuilder();
            // These hold the current row's values. All of them are overwritten at the start of
            // every loop pass.
            string cat1id = "0";
            string cat1str = "";
            string proid = "0";

            string catname = "";
            string code = "";
            string piece = "";
            string spec = "";
            string price = "0";
            string currency = "";
            string leadtime = "0";
            string moq = "0";
            string shipmethod = "";
            string enname = "";
            string taxrate = "";
            string supplycode = "";
            string supplyname = "";
            string pricenote = "";
            string note = "";
            string supplyprocode = "";
            string manufacturer = "";
            string mpn = "";
            string currentinstore = "0";

             DataTable productTable = new DataTable();
             // Loaded through conn and tran, so after a delete in this transaction it already
             // reflects the removed items. It is loaded once, and items inserted later in the loop
             // do not appear in it.
             new SqlDataAdapter(new SqlCommand("select * from v_proTable;", conn, tran)).Fill(productTable);
            //只导入物料
            foreach (DataRow dr in dt.Rows)
            {
                cat1str = dr["原料分类"].ToString();
                catname = dr["物料名称"].ToString();
                code = dr["物料编号"].ToString();
                piece = dr["单位"].ToString();
                spec = dr["规格型号"].ToString();
                price = dr["参考价格"].ToString();
                // A price that is blank or "na" becomes "0". Any other text is passed through as a
                // string, for SQL Server to convert.
                if (price == "" || price == "na") { price = "0"; }
                currency = dr["货币"].ToString();
                leadtime = dr["交货期"].ToString();
                if (leadtime == "" || leadtime == "na") { leadtime = "0"; }
                moq = dr["最小库存MOQ"].ToString();
                if (moq == "" || moq == "na") { moq = "0"; }
                shipmethod = dr["运输方式"].ToString();
                enname = dr["英文名"].ToString();
                taxrate = dr["税率"].ToString();
                supplycode = dr["默认供应商号"].ToString();
                supplyname = dr["供应商名"].ToString();
                supplyprocode = dr["供应商料号"].ToString();
                pricenote = dr["价格备注"].ToString();

                mpn = dr["制造商编号MPN"].ToString();
                manufacturer = dr["制造商名"].ToString();

                currentinstore = dr["当前库存"].ToString();
                note = dr["备注"].ToString();

                if (currentinstore == "" || currentinstore == "na") { currentinstore = "0"; }

                // A fresh list is built for every row, because Exec adds these parameter objects
                // to a new command each time.
                List<SqlParameter> ps = new List<SqlParameter>();
                ps.Add(new SqlParameter("@currentinstore", currentinstore));
                ps.Add(new SqlParameter("@catname", catname));
                ps.Add(new SqlParameter("@code", code));
                ps.Add(new SqlParameter("@piece", piece));
                ps.Add(new SqlParameter("@spec", spec));
                ps.Add(new SqlParameter("@price", price));
                ps.Add(new SqlParameter("@currency", currency));
                ps.Add(new SqlParameter("@leadtime", leadtime));
                ps.Add(new SqlParameter("@shipmethod", shipmethod));
                ps.Add(new SqlParameter("@supplycode", supplycode));
                ps.Add(new SqlParameter("@moq", moq));
                ps.Add(new SqlParameter("@supplyprocode", supplyprocode));
                ps.Add(new SqlParameter("@supplyname", supplyname));
                ps.Add(new SqlParameter("@pricenote", pricenote));
                ps.Add(new SqlParameter("@note", note));
                ps.Add(new SqlParameter("@manufacturer", manufacturer));
                ps.Add(new SqlParameter("@mpn", mpn));
                ps.Add(new SqlParameter("@enname", enname));
                ps.Add(new SqlParameter("@taxrate", taxrate));


                // Single quotes are doubled for the DataTable filter syntax. Example: code O'Neil
                // becomes 'O''Neil'. Only the first matched row is used.
                DataRow[] matchedRows = productTable.Select(" cat1name='" + cat1str.Replace("'", "''") + "'   and code='" + code.Replace("'", "''") + "'");
                

                //如果原料分类+物料编号 存在的话，就update
                if (matchedRows.Length > 0)
                {
                    cat1id = matchedRows[0]["cat1id"].ToString();
                    proid = matchedRows[0]["proid"].ToString();

                    sb.Clear();
                    sb.Append(" update purchase_categories set currentinstore=@currentinstore, catname=@catname,piece=@piece,spec=@spec,price=@price,currency=@currency,leadtime=@leadtime,shipmethod=@shipmethod,supplycode=@supplycode,moq=@moq,supplyprocode=@supplyprocode,  supplyname=@supplyname, pricenote=@pricenote,   note=@note ,manufacturer=@manufacturer,mpn=@mpn, enname=@enname,taxrate=@taxrate where id=@id");
                    ps.Add(new SqlParameter("@id", proid));
                    Exec(sb.ToString(), ps.ToArray());
                }
                else
                {
                    //表示原创建的父类没有  ，添加
                    matchedRows = catTable.Select(" cat1name='" + cat1str.Replace("'", "''") + "'");
                    // The category is looked up in catTable by name. If nothing matches, the row
                    // is dropped and neither insert nor update runs.
                    if (matchedRows.Length > 0)
                    {
                        cat1id = matchedRows[0]["cat1id"].ToString();
                        //cat1 id 是父类编号
                        sb.Clear();
                        // New items are written with iscat 0 and orderid 0, under the matched
                        // cat1id as parentid.
                        sb.Append(" insert into purchase_categories (currentinstore,iscat,catname,parentid,orderid,code,piece,spec,price,currency,leadtime,shipmethod,supplycode,moq,supplyprocode,note, pricenote,manufacturer,mpn,taxrate,supplyname,enname)");
                        sb.Append("values (@currentinstore,0,@catname,@parentid,0,@code,@piece,@spec,@price,@currency,@leadtime,@shipmethod,@supplycode,@moq,@supplyprocode,@note,@pricenote,@manufacturer,@mpn,@taxrate,@supplyname,@enname);");
                        ps.Add(new SqlParameter("@parentid", cat1id));
                        Exec(sb.ToString(), ps.ToArray());

                    }
                }

            }

            Helper.Result(this, "操作成功");
        }

        /// <summary>
        /// Saves its own copy of the upload and inserts one price row per spreadsheet row into
        /// purchase_supply_product. A row whose item code is not among the iscat=0 items is
        /// skipped. Nothing is updated in place, so rows already in the table are kept unless
        /// delete was ticked.
        /// </summary>
        public void ImportPrice()
        {
            string path = "";
            //1 上传文件
            if (FileUpload1.HasFile)
            {
                path = "../temp/" + DateTime.Now.ToString("yyyyMMddHHmmss") + Guid.NewGuid().ToString("N") + GetSpreadsheetExtension(FileUpload1.PostedFile.FileName);
                FileUpload1.SaveAs(Server.MapPath(path));
            }

            int proid =0;
            string scode = "";

            string sname="";
            string code = "";
            string price = "0";
            string currency = "";

            string pricenote = "";
            string minnum = "0";
            // These defaults are restored for each row whose cell is blank or "na".
            string maxnum = "99999";

            string pricedatefrom = "1900-1-1";
            string pricedateto = "1900-1-1";

            string supplyprocode = "";
            string shipmethod = "";

            string leadtime = "";

            // The operator name and id are read once, and every inserted row is stamped with them.
            string opname = UserHelper.GetUserName;
            int opuid = UserHelper.GetUserId;
            //2执行导入到数据库
            DataTable dt = ExcelHelper.ExcelToTable(path);
            //excel中的 物料分类 在系统中必须已经有，如果没有的话需要自己先添加。

            DataTable idTable = DBHelper.Instance.ExeDataSet(" select id,code from purchase_categories where iscat=0 ").Tables[0];
            DataTable supplyTable = DBHelper.Instance.ExeDataSet(" select  supplyname,supplycode from purchase_supply ").Tables[0];
            string sql = "";
            // One command serves all rows, bound to conn and tran like Exec.
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand();
            cmd.Connection = conn;
            cmd.Transaction = tran;

            foreach (DataRow dr in dt.Rows)
            {
                code = dr["物品编号"].ToString();

                DataRow[] drs = idTable.Select("code='"+code.Replace("'", "''")+"'");
                if (drs.Length == 0) continue;
                // If several items share a code, the first one in idTable is used.
                proid = int.Parse(drs[0]["id"].ToString());

                scode = dr["供应商编号Vnr"].ToString();
                DataRow[] supplyRows = supplyTable.Select("supplycode='" + scode.Replace("'", "''") + "'");
                // An unknown supplier code still inserts the row, with an empty sname.
                sname = supplyRows.Length > 0 ? supplyRows[0]["supplyname"].ToString() : "";
                
                price = dr["价格"].ToString().Trim();
                if (price == "" || price == "na") { price = "0"; }
                currency = dr["货币"].ToString();
           
                pricenote = dr["价格说明"].ToString();

                minnum = dr["最低购买量"].ToString();
                if (minnum == "" || minnum == "na") { minnum = "0"; }
                maxnum = dr["最高购买量"].ToString();
                // Example: an empty maximum-quantity cell gives maxnum "99999", and "na" in the
                // minimum cell gives "0".
                if (maxnum == "" || maxnum == "na") { maxnum = "99999"; }

                pricedatefrom = dr["报价有效期从"].ToString();
                if (pricedatefrom == "" || pricedatefrom == "na") { pricedatefrom = "1900-1-1"; }
                pricedateto = dr["报价有效期到"].ToString();
                if (pricedateto == "" || pricedateto == "na") { pricedateto = "1900-1-1"; }



                supplyprocode = dr["供应商内部料号"].ToString();

                shipmethod = dr["运输方式"].ToString();

                leadtime = dr["交货期"].ToString();


                sql = " insert into purchase_supply_product(proid,scode,sname,price,currency,note,opname,opuid,opdatedate,createdate,minnum,maxnum,leadtime,shipmethod,supplyprocode,pricedatefrom,pricedateto) "+
                                "values(@proid,@scode,@sname,@price,@currency,@note,@opname,@opuid,getdate(),getdate(),@minnum,@maxnum,@leadtime,@shipmethod,@supplyprocode,@pricedatefrom,@pricedateto)";
                cmd.CommandText = sql;
                cmd.Parameters.AddWithValue("@proid", proid);
                cmd.Parameters.AddWithValue("@scode", scode);
                cmd.Parameters.AddWithValue("@sname", sname);
                cmd.Parameters.AddWithValue("@price", price);
                cmd.Parameters.AddWithValue("@currency", currency);
                cmd.Parameters.AddWithValue("@note", pricenote);
                cmd.Parameters.AddWithValue("@opname", opname);
                cmd.Parameters.AddWithValue("@opuid", opuid.ToString());
                cmd.Parameters.AddWithValue("@minnum", minnum);
                cmd.Parameters.AddWithValue("@maxnum", maxnum);
                cmd.Parameters.AddWithValue("@leadtime", leadtime);
                cmd.Parameters.AddWithValue("@shipmethod", shipmethod);
                cmd.Parameters.AddWithValue("@supplyprocode", supplyprocode);
                cmd.Parameters.AddWithValue("@pricedatefrom", pricedatefrom);
                cmd.Parameters.AddWithValue("@pricedateto", pricedateto);
                cmd.ExecuteNonQuery();
                // Clearing here lets the next row add the same parameter names again on the reused
                // command.
                cmd.Parameters.Clear();
     
            }

            Helper.Result(this, "导入成功");
        }
        /// <summary>
        /// Holds the template path built from types in Page_Load. The field is public.
        /// </summary>
        public string templte = "";

        /// <summary>
        /// Keeps the upload's extension only if it is .xls or .xlsx, compared without regard to
        /// case. Anything else, including no extension, becomes ".xlsx".
        /// </summary>
        private static string GetSpreadsheetExtension(string fileName)
        {
            string ext = System.IO.Path.GetExtension(fileName);
            if (string.Equals(ext, ".xls", StringComparison.OrdinalIgnoreCase) || string.Equals(ext, ".xlsx", StringComparison.OrdinalIgnoreCase))
            {
                return ext;
            }
            return ".xlsx";
        }


    }

}
