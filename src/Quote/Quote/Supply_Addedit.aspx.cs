/*
 * Form page for one purchase_supply row. An id in the query string opens an existing row for
 * editing, and no id means a new row. The page calls ORMHelper with the pnl_rotate panel, the
 * table and its key to restore, add or edit the row, and then shows an alert.
 */
using System;
using System.Web.UI;

namespace Quote.Quote
{
    public partial class Supply_Addedit : System.Web.UI.Page
    {
        /// <summary>
        /// "0" means a new row. Any other value must parse as an integer, or Page_Load throws.
        /// </summary>
        public string id = "0";

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(Request.QueryString["id"]))
            {
                id = Request.QueryString["id"];
            }
            if (!IsPostBack)
            {
                if (id != "0")
                {
                    ORMHelper.Restore(pnl_rotate, Int32.Parse(id), "purchase_supply", "id");
                }
                edit.Visible = delete.Visible = id != "0";
                btn_add.Visible = id == "0";
            }
        }

        protected void btn_add_Click(object sender, EventArgs e)
        {
            var newid = ORMHelper.Add(pnl_rotate, "purchase_supply", "id");
            // Redirects to the new id so the page reopens in edit mode.
            Helper.ResultAjax(this.Page, "操作成功", "Supply_Addedit.aspx?id=" + newid);
        }

        protected void edit_Click(object sender, EventArgs e)
        {
            ORMHelper.Edit(pnl_rotate, int.Parse(id), "purchase_supply", "");
            Helper.ResultAjax(this.Page, "操作成功", "Supply_Addedit.aspx?id=" + id);
        }

        protected void delete_Click(object sender, EventArgs e)
        {
            // int.Parse lets only a number into the concatenated SQL.
            DBHelper.Instance.ExeNonquery(" delete from purchase_supply where id=" + int.Parse(id));
            Helper.ResultAjax(this.Page, "操作成功");
        }
    }
}
