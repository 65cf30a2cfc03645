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
            string id = Request["ids"].Replace("=","");
            id = string.Join(",", id.Split(',').Select(x => x.Trim()).Where(x => x.Length > 0 && x.All(char.IsDigit)));
             string sql = " select code as mcode, name as mname, spec,size,kg, maker  makername,unit,cadcode from purchase_material  where id in ("+ (id == "" ? "null" : id) + ")";
              var ds = DBHelper.Instance.ExeDataSet(sql);
            string json = JsonHelper.DateTableToJson(ds.Tables[0]);
            Response.Write(json);
        }
    }
}
