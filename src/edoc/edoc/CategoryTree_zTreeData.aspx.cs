/*
 * Returns the category rows of one type as a JSON array. The types request value filters the
 * category table and defaults to cat. Rows come ordered by orderid, and the first result table is
 * serialized straight into the response.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Newtonsoft.Json;

namespace edoc.edoc
{
    public partial class CategoryTree_zTreeData : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string type = Request["types"];
            if (string.IsNullOrEmpty(type)) {
                type = "cat";
            }

            // Single quotes in type are doubled so the value stays inside its SQL string literal.
            // catname is renamed to name in the JSON.
            string sql = @"
 
select  
id, 
catname as name,  
catcode,  
path,
   
 pId    from  category where types='"+type.Replace("'", "''")+"'   order by orderid asc " ;

            var ds = DBHelper.Instance.ExeDataSet(sql);
            var result = JsonConvert.SerializeObject(ds.Tables[0]);
            Response.Write(result);

        }
    }
}
