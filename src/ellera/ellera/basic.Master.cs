/*
 * Master page whose code-behind does nothing on load; its layout comes entirely from the markup
 * and its head and body placeholders.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ellera.ellera
{
    public partial class basic : System.Web.UI.MasterPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

    }
}
