/*
 * Adds, edits, deletes and loads purchase_customer records from one form. The id query value
 * chooses the mode. With no id it stays "0" and only the add button shows. Otherwise the record is
 * restored into pnl_rotate and the edit and delete buttons show. Add and edit both refuse a
 * customercode that another record already uses before ORMHelper writes the panel's fields.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ellera.ellera
{
    public partial class customer_addedit : System.Web.UI.Page
    {

        string sql = "";



        /// <summary>
        /// Stays "0" for a new record. The edit, delete and restore paths parse it, so a
        /// non-numeric id makes int.Parse throw.
        /// </summary>
        public string id="0";

        public bool isen=false;


        protected void Page_Load(object sender, EventArgs e)
        {
            // Read on every request, postbacks included, so the button handlers know which record
            // they act on.
            if (!string.IsNullOrEmpty( Request.QueryString["id"])) 
            {
                id = Request.QueryString["id"];
            }

       
            // Restoring only on the first load keeps a postback from overwriting what the user
            // typed.
            if (!IsPostBack)
            {
                if (id != "0")
                {
                    Restore(id);
                    edit.Visible = true;
                    delete.Visible = true;
                    btn_add.Visible = false;
                }
                else
                {
                    edit.Visible = false;

                    delete.Visible = false;
                    btn_add.Visible = true;
                }
            }
            else
            {

            }

        }




        protected void btn_add_Click(object sender, EventArgs e)
        {

            // Any existing row with this code blocks the insert. The scalar comes back as text, so
            // it is compared with "0".
            string count = DBHelper.Instance.ExeScalar("select COUNT(*) from purchase_customer where customercode='" + customercode.Text.Replace("'", "''") + "'").ToString();
            if (count  != "0")
            {
             
                Helper.Result(this.Page, "客户号已经存在");
               
                return;
            }

  

          

            var id = ORMHelper.Add(pnl_rotate, "purchase_customer", "id");

            // Passes the edit URL for the new id along with the success message.
            Helper.ResultAjax(this.Page, "操作成功", "customer_addedit.aspx?id=" + id);


        }



        protected void edit_Click(object sender, EventArgs e)
        {


            // Excludes the record itself, so saving without changing its code still passes the
            // check.
            string count = DBHelper.Instance.ExeScalar("select COUNT(*) from purchase_customer where customercode='" + customercode.Text.Replace("'", "''") + "' and id!="+int.Parse(id)).ToString();
            if (count != "0")
            {

                Helper.Result(this.Page, "客户号已经存在");

                return; 
            }


            ORMHelper.Edit(pnl_rotate, int.Parse(id), "purchase_customer", "");


            Helper.ResultAjax(this.Page, "操作成功", "customer_addedit.aspx?id=" + id);

        }

        protected void delete_Click(object sender, EventArgs e)
        {

            

            // int.Parse limits the id spliced into the delete to a number.
            string sql = " delete from purchase_customer  where id=" + int.Parse(id);

            DBHelper.Instance.ExeNonquery(sql);

            Helper.ResultAjax(this.Page, "操作成功");

        }




        public void Restore(string id)
        {
            ORMHelper.Restore(pnl_rotate, Int32.Parse(id), "purchase_customer", "id");
        }

    }
}
