/*
 * Returns the last five recorded prices of one material as JSON, oldest first, read through
 * Helper.GetCache under a key built from the material id.
 */
using System;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Web;
using System.Web.Caching;
namespace Quote
{
    namespace Quote.Ajax
    {
        public class Material_Price : System.Web.UI.Page
        {

            protected void Page_Load(object sender, EventArgs e)
            {

                string id = Request["id"];
                int matid;
                // An id that does not parse leaves matid at 0.
                int.TryParse(id, out matid);
                // The inner query numbers the five newest rows 1 (newest) to 5, and the outer
                // order reverses them, so "name" runs 5 down to 1.
                string sql = @"  select * from  (select top 5 ROW_NUMBER()  Over (ORDER BY ID desc)  as  name, price as value from purchase_hisprice where matid=" + matid + @" order by id desc ) A order by name desc ";
                DataSet ds = Helper.GetCache("pris-" + matid, sql) as DataSet;
                Response.Write(JsonHelper.DataTableToJson(ds.Tables[0]));


            }
        }
    }
}
