/*
 * Creates a quote from a bill of materials in two steps. The first GET fills defaults from the
 * current user and a config file. btn_read loads the chosen BOM, shows its items and reveals the
 * save button. btn_save checks that the code and revision are unused, inserts the header from the
 * form panel, and copies the BOM items with their material prices. It then runs the FixPrice steps
 * and sends the user to the edit page.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

namespace ellera.ellera
{
    public partial class quote_add : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                guid.Text = System.Guid.NewGuid().ToString();
                appuid.Text = UserHelper.GetUserId.ToString();
                appname.Text = sellname.Text = UserHelper.GetUserName;



                // Default rates and the hourly labour price come from app_data/quote.xml and are
                // looked up by their labels.
                DataTable dt = Helper.ReadConfigXml("~/app_data/quote.xml");
                mgrrate.Text = Helper.ReadConfigValue(dt, "管理费率");
                profitrate.Text = Helper.ReadConfigValue(dt, "利润费率");
                adjustrate.Text = Helper.ReadConfigValue(dt, "调整费率");
                workprice.Text = Helper.ReadConfigValue(dt, "工时费用");

                dt_quotedate.Text = DateTime.Now.ToString("yyyy-MM-dd");


                ddl_piece.DataSource = Param.GetParam("unit");
                ddl_piece.DataTextField = "paramname";
                ddl_piece.DataBind();
            }
        }

        protected void btn_read_Click(object sender, EventArgs e)
        {
 
            string id =  bomid.Text;

            // Returns two result sets: the BOM header, then its items left-joined to
            // purchase_material. Items with no material record still appear, with empty supplier
            // and price. A non-numeric id makes int.Parse throw.
            string sql = 
            " select id, productcode,productname,revision,customername ,customercode from purchase_bom where id=" + int.Parse(id).ToString() + " ; " +
            " select A.*,supplycode,supplyname,price,currency,leadtime   from  ( select * from purchase_bom_items where bomid="+int.Parse(id).ToString()+") A  " +
            " left join purchase_material B on A.mcode=B.code";
            

            DataSet ds = DBHelper.Instance.ExeDataSet(sql);
            DataTable dt = ds.Tables[0];

            // With no header, the read controls stay in place and no items are shown.
            if (!(dt.Rows.Count > 0))
            {
                Helper.Result(this, "系统未检测到BOM单据");
                return;
            }
            DataRow dr = dt.Rows[0];
            productcode.Text = dr["productcode"].ToString();
            productname.Text = dr["productname"].ToString();
            customername.Text = dr["customername"].ToString();
            customercode.Text = dr["customercode"].ToString();
            bomrevision.Text = dr["revision"].ToString();



            ph_child.Visible = true;
            gv_items.DataSource = ds.Tables[1];
            gv_items.DataBind();


            // Swapping the read controls for the save button means a BOM must be read before a
            // quote can be saved.
            ph_read.Visible = false;
            btn_read.Visible = false;
            btn_save.Visible = true;

        }

        protected void btn_save_Click(object sender, EventArgs e)
        {
               string bomid = this.bomid.Text;

                // Quote code and revision together must be unique; revision is parsed as a
                // decimal, so a non-numeric value throws.
                string chksql =  "select COUNT(*) from purchase_quote where quotecode='" + quotecode.Text.Replace("'", "''") + "' and revision="+decimal.Parse(revision.Text).ToString();
                object count = DBHelper.Instance.ExeScalar(chksql);

                if (count.ToString() != "0")
                {
                    Helper.Result(this, "同版本的报价单号已经存在");
                    return;
                }


                if (quantity.Text == "")
                {
                    quantity.Text = "0";
                }


                // The panel's controls become the new purchase_quote row, and the returned id
                // links the item rows below.
                object quoteId = ORMHelper.Add(pnl_rotate, "purchase_quote", "id");



                // Items are copied from the BOM id held in the textbox at save time, with
                // supplier, price, currency and lead time taken from the material table.
                string childsql =
                    " \r\n" +
                    @"insert into purchase_quote_items(
ItemCode,ItemName,Spec,maker,num,unit,cadcode,supplycode,supplyname,Price,Currency,leadtime,quoteid)
select mcode,mname,a.spec,a.maker,num,a.unit,a.cadcode,supplycode,supplyname,price,currency,leadtime," + quoteId + @" from ( select * from purchase_bom_items where bomid=" + int.Parse(bomid).ToString() + @") A  
left join purchase_material B on A.mcode=B.code ";

                DBHelper.Instance.ExeNonquery(childsql);

                // Fix1Material runs before Fix2Price, the same order quote_edit uses; both receive
                // the new id as text.
                FixPrice.Fix1Material(quoteId.ToString());
                FixPrice.Fix2Price(quoteId.ToString());

                Helper.Result(this, "保存成功", "quote_edit.aspx?id=" + quoteId);


 
        }
    }
}
