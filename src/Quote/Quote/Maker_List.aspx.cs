/*
 * Maintains purchase_maker. The save button inserts a maker from the form and clears the boxes.
 * The list comes from SqlDataSource1; search resets paging, and the Selected handler shows the row
 * count.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

namespace Quote.Quote
{
    public partial class Maker_List : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void btn_save_Click(object sender, EventArgs e)
        {

            // adddate is set by the database's getdate(). The parameter array's order does not
            // have to match the column list, because SqlParameters bind by name.
            string sql = @"insert into purchase_maker (code, name,note,adddate,fullname) 
      values (@code,@name,@note,getdate(),@fullname) ";
            SqlParameter[] ps = new SqlParameter[]{
            new SqlParameter ("@code",txt_code.Text),
             new SqlParameter ("@name",txt_name.Text),
            new SqlParameter ("@fullname",txt_fullname.Text),
             new SqlParameter ("@note",txt_note.Text)};
            DBHelper.Instance.ExeNonquery(sql, ps);

            txt_name.Text = "";
            txt_code.Text = "";
            txt_note.Text = "";
            txt_fullname.Text = "";
            // Rebinding makes the new maker appear.
            lv_lists.DataBind();
        }

        protected void btn_search_Click(object sender, EventArgs e)
        {
            DataPager1.SetPageProperties(0, DataPager1.PageSize, true);
        }

        protected void SqlDataSource1_Selected(object sender, SqlDataSourceStatusEventArgs e)
        {
            lbl_total.Text = e.AffectedRows.ToString();
        }
    }
}
