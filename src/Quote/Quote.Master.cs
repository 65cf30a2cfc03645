using System;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Quote
{
    namespace Quote
    {
        public partial class Quote : System.Web.UI.MasterPage
        {
            public string apppath = AppHelper.GetAppPath();

            public string GetCss(string url)
            {
                // The link is prefixed with the app path and "quote/", then compared
                // case-insensitively as a prefix; e.g. "QuoteList.aspx" matches a request for
                // ".../quote/quotelist.aspx".
                url = apppath + "quote/" + url;
                if (Request.CurrentExecutionFilePath.StartsWith(url, StringComparison.OrdinalIgnoreCase))
                {
                    return "current_nav";
                }
                else return "";
            }
            protected void Page_Load(object sender, EventArgs e)
            {
                CopyRight.Check(Page);
            }
        }
    }
}
