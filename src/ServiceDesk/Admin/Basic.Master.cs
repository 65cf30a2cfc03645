/*
 * A second admin master with head and body placeholders. Its empty Page_Load adds nothing to
 * AdmMaster.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace ServiceDesk.Admin
{
    public class Basic : AdmMaster
    {
        protected ContentPlaceHolder head;
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected ContentPlaceHolder body;
        
        protected void Page_Load(object sender, EventArgs e)
        {

        }



       
    }
}
