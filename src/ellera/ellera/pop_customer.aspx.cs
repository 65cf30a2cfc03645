/*
 * On the first load, embeds the full purchase_customer list (code, name, city, contact) in the
 * page as the script variable _Data.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Newtonsoft.Json;

namespace ellera.ellera
{
    public partial class pop_customer : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {

                string sql = " select customercode, name , city , contactname from purchase_customer ";
                var ds=DBHelper.Instance.ExeDataSet(sql);
                var result = JsonConvert.SerializeObject(ds.Tables[0], new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.EscapeHtml });
                Page.RegisterClientScriptBlock("data", "<script>_Data=" + result + "</script>");
             
               

            }
        }
    }
}
