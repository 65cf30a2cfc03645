/*
 * Copies the t query value into the hf_types hidden field, or an empty string when t is absent.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace video.admin
{
    public partial class CategoryTree : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(Request.QueryString["t"]))
                hf_types.Value = "";
            else
                hf_types.Value = Request.QueryString["t"];
        }
    }
}
