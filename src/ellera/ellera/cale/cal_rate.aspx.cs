/*
 * Serves its page with no server-side logic of its own.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ellera.ellera.cale
{
    public partial class cal_rate : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
