/*
 * Returns JSON for the purchase_material rows whose ids are listed in the ids request value, with
 * columns renamed to mcode, mname, makername and similar.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace mould.mould.ajax
{
    public partial class GetMouldById : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string ids = Request["ids"].Replace("=","");
            // Keeps only comma-separated, all-digit tokens; for example "3, 7,x," becomes "3,7".
            // If none remain, "in (null)" matches no row.
            ids = string.Join(",", ids.Split(',').Select(x => x.Trim()).Where(x => x.Length > 0 && x.All(char.IsDigit)));
             string sql = " select code as mcode, name as mname, spec,size,kg, maker  makername,unit,cadcode from purchase_material  where id in ("+ (ids == "" ? "null" : ids) + ")";
              var ds = DBHelper.Instance.ExeDataSet(sql);
            string json = JsonHelper.DataTableToJson(ds.Tables[0]);
            Response.Write(json);
        }
    }
}
