/*
 * Imports BOM lines from an uploaded xlsx file in two postbacks. The upload saves the file under
 * temp/ and reads it into a table. Every row goes into temp_purchase_bom_items, tagged with a new
 * guid kept in hf_guid, and Bind shows the staged rows joined to known item codes. The import then
 * creates missing purchase_categories items, copies the staged rows into purchase_bom_items under
 * BOM bid, deletes the staged rows and sends the parent window back to that BOM. hf_guid links the
 * two steps, so the import needs an upload first.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ellera.ellera
{
    public partial class import_bom : System.Web.UI.Page
    {
        public int bid = 0;
        protected void Page_Load(object sender, EventArgs e)
        {
             // bid is required on every request; a missing or non-numeric value makes int.Parse
             // throw.
             this.bid =int.Parse(Request.QueryString["bid"]);
            

            if (!Page.IsPostBack)
            {
                // The import button stays hidden until an upload postback shows it.
                btn_import.Visible = false;
            }
        }

        protected void btn_upload_click(object sender, EventArgs e)
        {
            // Each upload gets a fresh guid, so rows staged by an earlier upload are no longer
            // bound or imported.
            hf_guid.Value = Guid.NewGuid().ToString();

            this.btn_import.Visible = true;
            string fileExtension = System.IO.Path.GetExtension(f.FileName);
            if (fileExtension != ".xlsx")
            {
                Helper.Result(this.Page, "上传文件扩展必须是(xlsx)文件！");
            }
            else
            {
                string path = AppHelper.GetAppPath() + "temp/";
                string filepath = Server.MapPath(path);
                if (!System.IO.Directory.Exists(filepath))
                {
                    System.IO.Directory.CreateDirectory(filepath);
                }
                // The guid prefix keeps uploads that share a file name from overwriting each
                // other.
                string filename = Guid.NewGuid().ToString() + System.IO.Path.GetFileName(f.FileName);
                string fileLocation = filepath + filename;
                f.SaveAs(fileLocation);

                var dtexcel= ExcelHelper.ExcelToTable(path+filename );


                string level  ="",find = "", Quantity  ="",Reference  ="", item  ="",revision  ="",description  ="",uom  ="",mpn  ="",manufacturer  ="",sql="";
                // The sheet must have columns named level, find number, quantity, reference
                // designator, item, revision, description, uom, mpn and manufacturer; a missing
                // one makes the DataRow indexer throw.
                foreach (DataRow dr in dtexcel.Rows)
                {
                    level = dr["level"].ToString();
                    find = dr["find number"].ToString();
                    Quantity = dr["quantity"].ToString();
                    // Quantity and revision have their quotes stripped, not doubled, because they
                    // go into the SQL without further escaping. When blank they default to 0 and
                    // 1.
                    Quantity = Quantity.Replace("'", "");
                    if (Quantity == "")
                        Quantity = "0";
                    // In the reference designator, apostrophes are swapped for a typographic quote
                    // instead of being doubled.
                    Reference = dr["reference designator"].ToString();
                    item = dr["item"].ToString();
                    revision = dr["revision"].ToString();
                    revision = revision.Replace("'", "");
                    if (revision == "")
                        revision = "1";
                    description = dr["description"].ToString();
                    uom = dr["uom"].ToString();
                    mpn = dr["mpn"].ToString();
                    manufacturer = dr["manufacturer"].ToString();


                    // Every row adds its own begin/insert/end block to one batch, which is sent in
                    // a single call. lostrate 0 and the hf_guid tag are the same for every row.
                    sql += @"  begin
                        insert into temp_purchase_bom_items(itemcode,itemname,levels,findnumber,quantity,referencedesignator,revision,uom,mpn,manufacturer,lostrate,envprotect,guid)
                        values('"+ item.Replace("'", "''")  + "', '"+ description.Replace("'", "''") + "' , '"+level.Replace("'", "''")+"' , '"+find.Replace("'", "''")+"' , '"+Quantity+"' , '"+Reference.Replace("'","‘")+"' , '"+revision+"', '"+uom.Replace("'", "''")+"','"+mpn.Replace("'", "''")+"','"+manufacturer.Replace("'", "''")+"','0','是','" + hf_guid.Value + "') end ";

                }

                // An empty sheet leaves sql empty, so nothing is executed and the grid is not
                // rebound.
                if (sql != "")
                {
                    DBHelper.Instance.ExeNonquery(sql);
                    Bind();
                }

            }
        }

        public void Bind()
        {
            // Shows only this upload's staged rows. A row with an empty ItemName takes the catname
            // of the purchase_categories item (iscat=0) with the same code. db_itemid is that
            // item's id, or null when the code is not known yet, because of the left join.
            var sql = @"select

A.id,
A.ItemCode,

(
CASE A.ItemName
WHEN '' THEN B.catname 
ELSE A.ItemName END) as ItemName,


A.Spec,
A.Levels,
 A.FindNumber,
 A.Quantity,
  A.ReferenceDesignator,
  A.Revision,
  A.UOM,
   A.MPN,
    A.Manufacturer,
   A.LostRate,
    A.Attrition,
     A.Envprotect,
    A.Note,
    A.bid ,
B.id as db_itemid



from 
(
SELECT [id]
      ,[ItemCode]
      ,[ItemName]
      ,[Spec]
      ,[Levels]
      ,[FindNumber]
      ,[Quantity]
      ,[ReferenceDesignator]
      ,[Revision]
      ,[UOM]
      ,[MPN]
      ,[Manufacturer]
      ,[LostRate]
      ,[Attrition]
      ,[Envprotect]
      ,[Note]
      ,[bid] 
  FROM  [temp_purchase_bom_items] where guid='"+this.hf_guid.Value.Replace("'", "''")+@"'
  ) A
   left join ( select id, catname, code as itemcode from purchase_categories where iscat=0) B  on A.ItemCode=B.itemcode ";

            gv_overtimelist.DataSource = DBHelper.Instance.ExeDataSet(sql);
            gv_overtimelist.DataBind();
        }

        protected void btn_import_Click(object sender, EventArgs e)
        {
            int uid = UserHelper.GetUserId;
            string username = UserHelper.GetUserName;
            //读取临时表带出名称、规格

            var ds= DBHelper.Instance.ExeDataSet("select * from temp_purchase_bom_items where  guid='"+this.hf_guid.Value.Replace("'", "''")+"'");
            // One connection is reused for every per-row command and is closed in finally even if
            // a command throws.
            System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(Helper.GetCon());
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand();
            cmd.Connection = conn;
            conn.Open();
            try
            {

            string itemcode = "";
            string itemname = "";
            string spec = "";
            string mpn = "";
            string manu = "";


            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                itemcode = dr["itemcode"].ToString();
                itemname = dr["itemname"].ToString();
                spec = dr["spec"].ToString();
                mpn = dr["mpn"].ToString();
                manu = dr["Manufacturer"].ToString();

                // Inserts an item only when no purchase_categories row has the code. This way an
                // existing item is kept, and a code repeated in the sheet is created only once,
                // since each command sees the rows inserted before it.
                cmd.CommandText = @"
if(not exists ( select * from purchase_categories where code='" + itemcode.Replace("'", "''")+@"'))
begin
   insert into purchase_categories (enname, catname, code,spec, manufacturer,mpn ,opname,opuid,opdate,isinprice,currency,piece,moq,envprotect,parentid) values ('" + itemname.Replace("'", "''")+ "','" + itemname.Replace("'", "''") + "','" + itemcode.Replace("'", "''") + "','" + spec.Replace("'", "''") + "','"+ manu.Replace("'", "''") + "','"+mpn.Replace("'", "''")+"', '"+username.Replace("'", "''")+"',"+uid+@", getdate(),1,'RMB','EACH',0,'是',2);
end
";

                cmd.ExecuteNonQuery();
            }
            }
            finally
            {
                conn.Close();
            }

           
            // Runs after every staged code has an item, so the subquery can find a name. The name
            // comes from purchase_categories, not from the sheet.
            string sql2 = @"  insert into purchase_bom_items (mcode,mname,levels,findnumber,num,referencedesignator,revision,unit,mpn,maker,lostrate,envprotect,bomid)
 select itemcode,
(select catname from purchase_categories where code=itemcode) as itemname
,levels,findnumber,quantity,referencedesignator,revision,uom,mpn,manufacturer,lostrate,envprotect," + this.bid + " as bid  from temp_purchase_bom_items where  guid='"+this.hf_guid.Value.Replace("'", "''")+"' ";

            DBHelper.Instance.ExeNonquery(sql2);

            // Removes this upload's staged rows once they have been copied.
            DBHelper.Instance.ExeNonquery("delete from temp_purchase_bom_items where guid='" + this.hf_guid.Value.Replace("'", "''") + "' ");



            // Sends the parent window to the BOM's edit page and closes its layer dialogs.
            Page.RegisterClientScriptBlock("op", "<script>parent.location='bom_addedit.aspx?id=" + this.bid + "';parent.layer.closeAll();</script>");



        }
    }
}
