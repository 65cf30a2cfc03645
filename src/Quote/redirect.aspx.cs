/*
 * Finds a record by its code and redirects to its page. t=supply looks up a supplier by supplier
 * code and opens Supply_Addedit.aspx; t=compareprice looks up a material by code and opens
 * material_price.aspx. When no row matches, the id is empty and the target receives "id=" with no
 * value.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Quote
{
    namespace Quote
    {
        public partial class redirect : System.Web.UI.Page
        {
            protected void Page_Load(object sender, EventArgs e)
            {
                if (Request.QueryString["t"] == "supply")
                {
                    string code = Request["code"];
                    // Every "<" is removed from the supplier code before the lookup.
                    code = code.Replace("<", "");
                    string id = DBHelper.Instance.ExeScalar(" select id from purchase_supply where supplycode='" + code.Replace("'", "''") + "'")?.ToString() ?? "";
                    // Response.Redirect ends the response, so the compareprice check does not run
                    // after a supplier redirect.
                    Response.Redirect("Supply_Addedit.aspx?id=" + id);
                }
                if (Request.QueryString["t"] == "compareprice")
                {
                    string code = Request["code"];
                    string id = DBHelper.Instance.ExeScalar(" select id from purchase_material where code='" + (code ?? "").Replace("'", "''") + "'")?.ToString() ?? "";
                    Response.Redirect("material_price.aspx?id=" + id);
                }
            }
        }
    }
}
