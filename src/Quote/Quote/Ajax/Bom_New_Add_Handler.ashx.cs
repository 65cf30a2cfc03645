/*
 * Handles AJAX saves of a BOM and its items. Page_Load dispatches on the t parameter to _Add or
 * _Edit, and any other value gets an empty response. Both methods read the header as JSON from
 * obj1 and the items as JSON from obj2, and reject with -9 a productcode and revision already used
 * by another BOM. They write through the LINQ to SQL context, then fill products and catname with
 * direct SQL and log the action. The response body is the BOM id on success or the exception
 * message on failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using quote.Code.LinqDb;

namespace quote.quote.Ajax
{
    public partial class Bom_New_Add_Handler : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string type = Request["t"];
            if (type == "add")
            {
                _Add();

            }
            else if (type == "edit")
            {
                _Edit();
            }
        }
        public void _Add()
        {
            // bom_audit set to 1 stores auditstatus 0 on new BOMs; any other value stores 1.
            String _audit = Helper.GetWebconfig("bom_audit") == "1" ? "0" : "1";

            try
            {
                string uname = UserHelper.GetUserName;
                string products = "";
                string specs = "";


                String bomJson = Request.Form["obj1"] ?? "";
                // Removes the ctl00$body$ prefix carried by the page's control names, so JSON keys
                // such as ctl00$body$productcode match the model's productcode property.
                bomJson = bomJson.Replace("ctl00$body$", "");
                string itemsJson = Request.Form["obj2"];

                string sql = "";
                System.Web.Script.Serialization.JavaScriptSerializer jss = new System.Web.Script.Serialization.JavaScriptSerializer();
                global::quote.Code.LinqDb.purchase_bom model = jss.Deserialize(bomJson, typeof(global::quote.Code.LinqDb.purchase_bom)) as global::quote.Code.LinqDb.purchase_bom;
                // A productcode and revision pair may belong to only one BOM; this count decides
                // whether the insert goes ahead.
                sql = "select count(*) from purchase_bom where  productcode='" + (model.productcode ?? "").Replace("'", "''") + "' and revision='" + model.revision.ToString().Replace("'", "''") + "'";
                int c = int.Parse(DBHelper.Instance.ExeScalar(sql).ToString());
                if (c > 0)//存在重复，则不能新增
                {
                    Response.Write("-9");
                    return;
                }
                global::quote.Code.LinqDb.DataClasses1DataContext db = new global::quote.Code.LinqDb.DataClasses1DataContext(Helper.GetCon());

                db.purchase_boms.InsertOnSubmit(model);
                // Submitting the header first makes LINQ to SQL fill model.id with the new
                // identity, which the items need as their bomid.
                db.SubmitChanges();

                int bomid = model.id;
                // Items arrive with $$$ where the BOM id goes; e.g. "bomid":$$$ becomes "bomid":42
                // before deserializing.
                itemsJson = itemsJson.Replace("$$$", bomid.ToString());

                jss = new System.Web.Script.Serialization.JavaScriptSerializer();
                List<purchase_bom_item> items = jss.Deserialize(itemsJson, typeof(List<purchase_bom_item>)) as List<purchase_bom_item>;


                DateTime dt = DateTime.Now;

                foreach (purchase_bom_item item in items)
                {

                   
                    // products collects the item names, e.g. Bolt and Nut give 'Bolt; Nut; ', and
                    // is stored on the header below.
                    products += item.mname + "; ";
                    if (item.spec != "")
                    {
                        specs += item.spec + ";";
                    }
                    db.purchase_bom_items.InsertOnSubmit(item);
                }

                db.SubmitChanges();

                // Sets auditstatus, guid, createdate and products in a separate statement after
                // the items are saved.
                sql = sql + " update purchase_bom set auditstatus=" + _audit + ", guid='" + model.guid.Replace("'", "''") + "', createdate=getdate(), products='" + products.Replace("'", "''") + "'  where id=" + bomid.ToString();
                DBHelper.Instance.ExeNonquery(sql);

                //根据catid写入catname
                sql = "declare @catname nvarchar(100)   select @catname=catname from category where Id=" + model.catid.ToString() + "; update purchase_bom set catname=@catname where ID=" + model.id.ToString();
                // catname is copied from category by catid; when no category matches, @catname
                // stays null and catname is set to null.
                DBHelper.Instance.ExeNonquery(sql);

                LogHelper.InsertLog("bom", "add", bomid, "新增了BOM");

                Response.Write(bomid);


            }
            catch (Exception ex)
            {
                // Any failure, from bad JSON to SQL errors, is reported as plain text, so the
                // caller tells success apart by a numeric body.
                Response.Write(ex.Message);

            }



        }
        public void _Edit()
        {
            String _audit = Helper.GetWebconfig("bom_audit") == "1" ? "0" : "1";

            try
            {
                string uname = UserHelper.GetUserName;
                string products = "";
                string specs = "";


                String bomJson = Request.Form["obj1"] ?? "";
                bomJson = bomJson.Replace("ctl00$body$", "");
                string itemsJson = Request.Form["obj2"];
                // A missing or non-numeric id throws here and is reported through the catch.
                int id = int.Parse(Request.Form["id"]);
                string sql = "";
                System.Web.Script.Serialization.JavaScriptSerializer jss = new System.Web.Script.Serialization.JavaScriptSerializer();
                global::quote.Code.LinqDb.purchase_bom model = jss.Deserialize(bomJson, typeof(global::quote.Code.LinqDb.purchase_bom)) as global::quote.Code.LinqDb.purchase_bom;
                // Same uniqueness rule as _Add, except that the BOM being edited is left out of
                // the count.
                sql = "select count(*) from purchase_bom where id!=" + id.ToString() + " and productcode='" + (model.productcode ?? "").Replace("'", "''") + "' and revision='" + model.revision.ToString().Replace("'", "''") + "'";
                int c = int.Parse(DBHelper.Instance.ExeScalar(sql).ToString());
                if (c > 0)//存在重复，则不能保存
                {
                    Response.Write("-9");
                    return;
                }
                global::quote.Code.LinqDb.DataClasses1DataContext db = new global::quote.Code.LinqDb.DataClasses1DataContext(Helper.GetCon());
                //根据bomid更新bom主表
                global::quote.Code.LinqDb.purchase_bom modelInDb = db.purchase_boms.First(c1 => c1.id == id);
                // modelInDb is the row the context tracks, so SubmitChanges writes whatever
                // ModelTools.CopyModel leaves on it.
                ModelTools.CopyModel(modelInDb, model);
                db.SubmitChanges();


                // Items are replaced wholesale: all old rows for the BOM are deleted, and the
                // posted list is inserted fresh.
                DBHelper.Instance.ExeNonquery(" delete from purchase_bom_items  where bomid=" + id.ToString());//删除子表明细

                //根据bomid更新bom从表



                int bomid = model.id;
                // The placeholder takes model.id from the posted JSON, not the id form field.
                itemsJson = itemsJson.Replace("$$$", bomid.ToString());

                jss = new System.Web.Script.Serialization.JavaScriptSerializer();
                List<purchase_bom_item> items = jss.Deserialize(itemsJson, typeof(List<purchase_bom_item>)) as List<purchase_bom_item>;


                DateTime dt = DateTime.Now;

                foreach (purchase_bom_item item in items)
                {

                   
                    products += item.mname + "; ";
                    if (item.spec != "")
                    {
                        specs += item.spec + ";";
                    }
                    db.purchase_bom_items.InsertOnSubmit(item);
                }

                db.SubmitChanges();


                // An edit records opdate and opname and rebuilds products; auditstatus and
                // createdate keep their values.
                sql = " update purchase_bom set   opdate=getdate(),opname='" + (uname ?? "").Replace("'", "''") + "',  products='" + products.Replace("'", "''") + "'  where id=" + bomid.ToString();
                DBHelper.Instance.ExeNonquery(sql);

                //根据catid写入catname
                sql = "declare @catname nvarchar(100)   select @catname=catname from category where Id=" + model.catid.ToString() + "; update purchase_bom set catname=@catname where ID=" + model.id.ToString();
                DBHelper.Instance.ExeNonquery(sql);

                LogHelper.InsertLog("bom", "update", id, "更新了BOM");

                Response.Write(id);


            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);

            }


        }







    }
}
