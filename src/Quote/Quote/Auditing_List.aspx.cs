/*
 * Lists records for the current user through SqlDataSource1. The Selecting handler fills @uid, and
 * changing the type filter rebinds the list.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Quote.Quote
{
    public partial class Auditing_List : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void SqlDataSource1_Selecting(object sender, SqlDataSourceSelectingEventArgs e)
        {

            // The data source's command must declare @uid, or this indexer lookup fails.
            e.Command.Parameters["@uid"].Value = UserHelper.GetUserId;
        }

        protected void ddl_types_SelectedIndexChanged(object sender, EventArgs e)
        {
            lv_list.DataBind();
        }
    }
}
