/*
 * Copies an existing quote into a new revision and answers over AJAX. A duplicate check on quote
 * code and revision runs first and answers -1 on a match. Otherwise the header row is copied as a
 * draft stamped with the current user and time. The new identity is then used to copy every item
 * row under the new quote, and that id is written back.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ellera.ellera.ajax
{
    public partial class quote_fz : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

            int quoteid =  int.Parse(Request["quoteid"]);
            float revision = float.Parse(Request["revision"]);

            string username = UserHelper.GetUserName;
            int uid = UserHelper.GetUserId;

            // If quoteid matches no row, @quotecode stays NULL, the count is 0, and the copy below
            // inserts nothing.
            string chk =
                @" 
declare @quotecode nvarchar(200)
select @quotecode=quotecode from purchase_quote where id=" + quoteid.ToString() + @"; 
select COUNT(*) from purchase_quote where  quotecode=@quotecode and revision=" + revision.ToString();
            int count = int.Parse(DBHelper.Instance.ExeScalar(chk).ToString());

            if (count > 0 )
            {

                Response.Write(-1);
                return;

            }



            // The copy is marked isdraft 1, and SCOPE_IDENTITY in the same batch returns the new
            // header id.
            string sql2
                = @" insert into purchase_quote (
quotecode,quotename,productcode,productname,bomrevision,customercode,
customername,sellname,quotedate,revision,quantity,piece,
materialfee,materialrate,mgrrate,mgrfee,profitfee,profitrate,price,workprice,workfee,workhour,toolingcost,adjustrate,adjustfee,tax,  createdate,opname,opuid,opdate,bomid,isdraft
)

select quotecode, quotename, productcode,productname,bomrevision,customercode,
customername,sellname,quotedate," + revision.ToString() + @",quantity,piece,
materialfee,materialrate,mgrrate,mgrfee,profitfee,profitrate,price,workprice,workfee,workhour,toolingcost,adjustrate,adjustfee,tax,  getdate(), '"+(username ?? "").Replace("'", "''")+@"',"+uid.ToString()+ @", getdate(),bomid,1
  from purchase_quote where id=" + quoteid.ToString() +" select SCOPE_IDENTITY() ";


            object newQuoteId = DBHelper.Instance.ExeScalar(sql2);


            // This must run after the header insert, because the new id is spliced into each
            // copied item row.
            string sql3=
                @"

insert into purchase_quote_items (   
 itemcode,
 itemname,
 spec,
 mpn,
 maker, 
 supplyname,
 leadtime,
 num,
 price,
 currency,
 remarks,
 quoteid  
)

select 
 itemcode,
 itemname,
 spec,
 mpn,
 maker, 
 supplyname,
 leadtime,
 num,
 price,
 currency,
 remarks,"+newQuoteId+"  from purchase_quote_items where quoteid=" + quoteid.ToString();

            DBHelper.Instance.ExeNonquery(sql3);
            Response.Write(newQuoteId);

        }
    }
}
