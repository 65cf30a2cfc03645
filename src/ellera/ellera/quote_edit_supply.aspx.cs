/*
 * A t=supplycode request is cut short through Response.End and its catch block; any other request
 * simply renders the page from its markup.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ellera.ellera
{
    public partial class quote_edit_supply : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

            var t = Request["t"];
            if (t == "supplycode")
            {
                try
                {

                    Response.End();

                }
                catch
                {
                    var quoteid = Request["id"];
                    var supplycode = Server.UrlDecode(Request["text"]);

                  

                }
            }
        }

  
    }
}
