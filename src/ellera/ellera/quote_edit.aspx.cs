/*
 * Edits one quote identified by the id query parameter. The id is parsed on every request, so all
 * handlers act on it. The first GET restores the form from the quote row and compares the item
 * total from FixPrice.GetMaterial with the stored material fee. Saving, grid row updates and the
 * fix-price button write their changes and then rerun FixPrice steps.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ellera.ellera
{
    public partial class quote_edit : System.Web.UI.Page
    {
        public  int id = 0;
        /// <summary>
        /// Set only on the first GET from the restored customer code; it is empty on postbacks.
        /// </summary>
        public string _customercode = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            id = int.Parse(Request.QueryString["id"]);
            if (!Page.IsPostBack)
            {
                ddl_piece.DataSource = Param.GetParam("unit");
                ddl_piece.DataTextField = "paramname";
                ddl_piece.DataBind();
                Restore(id);

                _customercode = customercode.Text;


                try
                {
                    String itemprice = FixPrice.GetMaterial(id);
                    string matfee = DBHelper.Instance.ExeScalar("select materialfee from purchase_quote where id=" + id.ToString()).ToString();

                    hf_itemprice.Value = float.Parse(itemprice).ToString("N2");
                    // Both values are compared as two-decimal strings, so 12.341 and 12.344 match
                    // and give no warning. Any parse or query failure shows the error message
                    // instead.
                    if (float.Parse(itemprice).ToString("N2") != float.Parse(matfee).ToString("N2")) { lbl_tip.Text = "警告：报价单物料价格和子件价格不同"; }

                }
                catch
                {
                    Helper.Result(this, "价格处理出错");
                }

            }
        }



        protected void btn_save_Click(object sender, EventArgs e)
        {
            // Fix1Material then Fix2Price run after the panel is written back, in the same order
            // as when the quote was created.
            ORMHelper.Edit(pnl_rotate, id, "purchase_quote", "workfee,profitfee;mgrfee,adjustfee,price,opname");


            FixPrice.Fix1Material(id.ToString());
            FixPrice.Fix2Price(id.ToString());
  

            Helper.ResultAjax(this, "操作成功", "quote_edit.aspx?id=" + id.ToString());
        }

        protected void delete_Click(object sender, EventArgs e)
        {
            // Header and item rows are removed in one batch.
            DBHelper.Instance.ExeNonquery("delete from purchase_quote where id=" + id.ToString()+"; delete from purchase_quote_items where quoteid=" + id.ToString());
            Response.Redirect("quote_list.aspx");
        }

        public void Restore(int id)
        {
            ORMHelper.Restore(pnl_rotate, id, "purchase_quote", "");
        }

        protected void fix_price_Click(object sender, EventArgs e)
        { 

            // Writes only these three fields and then reruns Fix2Price alone, not Fix1Material.
            DBHelper.Instance.ExeNonquery(" update purchase_quote set materialfee='"+materialfee.Text.Replace("'", "''")+"', mgrrate='" + mgrrate.Text.Replace("'", "''") + "',  profitrate='" + profitrate.Text.Replace("'", "''") + "' where id=" + id.ToString());  
            FixPrice.Fix2Price(id.ToString());
            Helper.Result(this, "操作成功", "quote_edit.aspx?id=" + id.ToString());
        }

        /// <summary>
        /// Runs after the grid's data source updates an item row, so both FixPrice steps see the
        /// changed item.
        /// </summary>
        protected void gv_items_RowUpdated(object sender, GridViewUpdatedEventArgs e)
        {
            FixPrice.Fix1Material(id.ToString());
            FixPrice.Fix2Price(id.ToString());
        }
  
    }
}
