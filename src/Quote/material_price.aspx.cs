/*
 * Manages the supplier prices of one material. The material row holds the default supplier and
 * price, and purchase_supply_product holds the alternative suppliers. Page_Load branches on t:
 * "del" removes an alternative, "setdefault" swaps an alternative into the material row, and any
 * other request shows the default and its alternatives for the id in the query. Both del and a
 * completed setdefault end the response without rendering a page.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Quote
{
    namespace Quote
    {
        public partial class material_price : System.Web.UI.Page
        {

            /// <summary>
            /// The id of the material being shown. It is set from the query on each ordinary
            /// request and used by Bind and by the redirect after an add.
            /// </summary>
            public int id = 0;
            /// <summary>
            /// The signed-in user's name, written into the price history when the default changes.
            /// </summary>
            public string opname = "";



            protected void Page_Load(object sender, EventArgs e)
            {
                opname = UserHelper.GetUserName;
                if (Request["t"] == "del")
                {
                    int theid = int.Parse(Request["id"]);
                    DBHelper.Instance.ExeNonquery("delete from purchase_supply_product where id=" + theid);
                    Response.End();
                }
                else
                if (Request["t"] == "setdefault")
                {
                    // A row that is already the default needs no swap, so the request leaves
                    // without changing anything.
                    if (Request["isdefault"] == "1")
                    {
                        return;

                    }
                    // In this branch, id names the purchase_supply_product row to promote and
                    // proid names the material.
                    int supplyid = int.Parse(Request["id"]);
                    int materialId = int.Parse(Request["proid"]);
                    // The swap runs as four separate statements in this order: log the current
                    // default in the price history, copy it out as a new alternative, overwrite
                    // the material row from the chosen alternative, then delete that alternative.
                    // Copying the old default out first keeps its values from being lost in the
                    // overwrite.
                    string strSql = "insert into purchase_hisprice (opdate,price,code,supplyname,matid, materialname,opname )  select  GETDATE(),price,code,supplyname,id,name,'" + (opname ?? "").Replace("'", "''") + "' from  purchase_material where id=" + materialId;
                    DBHelper.Instance.ExeNonquery(strSql);


                    // The demoted default keeps code, price, currency, lead time, ship method and
                    // price note. Its min/max quantity and price dates stay empty.
                    strSql = " insert into purchase_supply_product(proid,mcode,scode,sname,price,currency,leadtime,shipmethod,note)  select id,code,supplycode, supplyname,price,currency,leadtime,shipmethod,pricenote from purchase_material where id=" + materialId;
                    DBHelper.Instance.ExeNonquery(strSql);



                    // If the alternative id does not exist, the select assigns nothing, the
                    // variables stay null, and the material's supplier and price fields are set to
                    // null.
                    strSql = @"
                declare @id int
                declare @proid int
                set @id=" + supplyid + @"
                set @proid=" + materialId + @"
                
                declare @scode nvarchar(100)
                declare @sname nvarchar(200)
                declare @price decimal(18,2)
                declare @currency nvarchar(100)
                declare @shipmethod nvarchar(100)
                declare @leadtime nvarchar(100)
                declare @note nvarchar(500)
                 
                
                select @sname=sname,@scode=scode,@price=price, @currency=currency, @shipmethod=shipmethod, @leadtime=leadtime,@note=note from purchase_supply_product where id=@id
                
                update purchase_material set
 supplycode=@scode,
 price=@price,
 currency=@currency,
 pricenote=@note,
supplyname=@sname,
shipmethod=@shipmethod,
leadtime=@leadtime  where id=@proid ";
                    DBHelper.Instance.ExeNonquery(strSql);
                    // Deleting the promoted row last keeps it from being listed twice, once as the
                    // default and once as an alternative.
                    DBHelper.Instance.ExeNonquery("delete from purchase_supply_product where id=" + supplyid);

                    Response.End();


                }

                else
                {

                    // int.Parse throws when the id is missing or not a number.
                    id = int.Parse(Request.QueryString["id"]);

                    if (!Page.IsPostBack)
                    {
                        // The hidden material box is preset so that a newly added alternative
                        // points at this material.
                        proid.Text = id.ToString();
                        // The dropdowns are filled only on first load, so the user's choices
                        // survive postbacks; paramname supplies the shown text.
                        ddl_currency.DataSource = Param.GetParam("currency");
                        ddl_currency.DataTextField = "paramname";
                        ddl_currency.DataBind();
                        ddl_shipmethod.DataSource = Param.GetParam("shipmethod");
                        ddl_shipmethod.DataTextField = "paramname";
                        ddl_shipmethod.DataBind();

                        Bind();

                    }

                }




            }

            protected void btn_add_Click(object sender, EventArgs e)
            {
                ORMHelper.Add(pnl_rotate, "purchase_supply_product", "id");
                // Redirecting after the add reloads the page with a GET, so the grid is rebuilt
                // from the database and a browser refresh does not post the form again.
                Response.Redirect("material_price.aspx?id=" + id);

            }

            public void Bind()
            {
                // The first half of the union turns the material row into a grid row with
                // isdefault 1, setting to null the columns only alternatives have. The second half
                // adds each alternative with isdefault 0. Both halves must keep the same column
                // count and order for the union to work. The default row's id is the material id,
                // while each alternative carries its own row id.
                string strSql = @"
select 
id,   
id as proid,
name, 
supplycode as scode, 
supplyname as sname,
price,
currency,
null as minnum,
null as maxnum,
leadtime, 
shipmethod,
null as pricedatefrom,
null as pricedateto,
 
pricenote as note, 
1 as isdefault
from purchase_material  where id=" + id + @"

union

SELECT
id,    
proid, 
'' as name, 
scode, 
sname, 
price,
currency, 
minnum,
maxnum,
leadtime,
shipmethod,
pricedatefrom,
pricedateto,
 
note,
0 as isdefault  
FROM [purchase_supply_product] where proid=" + id;



                System.Data.DataSet ds = DBHelper.Instance.ExeDataSet(strSql);
                GridView1.DataSource = ds;
                GridView1.DataBind();



            }
        }
    }
}
