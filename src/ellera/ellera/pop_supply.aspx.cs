/*
 * On the first load, embeds the full purchase_supply list (id, code, name, contact, mobile, tags,
 * levels) in the page as the script variable _Data.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Newtonsoft.Json;

namespace ellera.ellera
{
    public partial class pop_supply : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {

                string sql = "select id,supplycode,supplyname,contactname,mobile,tags,levels from purchase_supply  ";
                var ds=DBHelper.Instance.ExeDataSet(sql);
                var result = JsonConvert.SerializeObject(ds.Tables[0], new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.EscapeHtml });
                Page.RegisterClientScriptBlock("data", "<script>_Data=" + result + "</script>");
             
               

            }
        }
    }
}
