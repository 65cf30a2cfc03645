/*
 * Lets an administrator create Excel import templates. On first load the drop-down lists every
 * user table in the database. The add button inserts an excelTemplate row that pairs the typed
 * name with the chosen table, then clears the box and rebinds GridView1.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using NPOI.HSSF.UserModel;
using System.Data.OleDb;
using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;

namespace quote.Admin
{
    public partial class ExcelTemplate : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                // sysobjects type 'U' limits the list to user tables; binding only on first load
                // keeps the chosen table across postbacks.
                DataSet ds = DBHelper.Instance.ExeDataSet(@"select name from sysobjects where type='U' order by name asc");
                ddl_tblname.DataSource = ds;
                ddl_tblname.DataTextField = "name";
                ddl_tblname.DataValueField = "name";
                ddl_tblname.DataBind();
            }
            

        }

        protected void txt_add_Click(object sender, EventArgs e)
        {
            object id = DBHelper.Instance.ExeScalar(" insert into excelTemplate(excelname,tblname) values ('" + txt_excelname.Text.Trim().Replace("'", "''") + "','" + ddl_tblname.SelectedItem.Value.Replace("'", "''") + "');  select SCOPE_IDENTITY() ");
            txt_excelname.Text = "";
            GridView1.DataBind();
        }
    }
}
