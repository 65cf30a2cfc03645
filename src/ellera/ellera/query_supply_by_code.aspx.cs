/*
 * Renders a transposed price table for one material id (mid). The first data column is the default
 * price stored on the purchase_categories row, marked defaults=1. Each purchase_supply_product row
 * for that material follows as its own column. Each of the ten captions becomes one table row, and
 * the finished HTML is put into lbl_result.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Newtonsoft.Json;

namespace ellera.ellera
{
    public partial class query_supply_by_code : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        
            int mid = int.Parse(Request["mid"]);
         
            // Both halves of the union must keep the same column order, because the loop reads
            // cells by position i and pairs them with cap[i]. The eleventh column, defaults, has
            // no caption and is not shown.
            string sql = @" 
select  supplyname,price,currency,0 minnum,0 maxnum,leadtime,shipmethod,'' as pricedatefrom, '' as  pricedateto, pricenote,1 as defaults from purchase_categories where id=" + mid+@" 
union all
select  sname, price,currency,minnum,maxnum,leadtime, shipmethod, pricedatefrom, pricedateto,note, 0 as defaults from purchase_supply_product where proid=" + mid + @" 

";

                var ds = DBHelper.Instance.ExeDataSet(sql);

            string[] cap = new string[] { "供应商", "价格", "货币", "最少购买量", "最多购买量", "交货期", "运输方式", "报价有效期从", "报价有效期到", "价格说明" };

            string strTable = "<table class='table table-bordered table-hover'>";
         
            int rowscnt = ds.Tables[0].Rows.Count;
            // The loop runs caption by caption, then row by row. For example, with two result
            // rows, each tr holds one th and two td cells.
            for (int i = 0, j = cap.Length; i < j; i++)
            {
                strTable += "<tr> ";

                strTable = strTable + "<th>" + cap[i] + "</th>";
                for (int k = 0; k < rowscnt; k++)
                {
                    // Columns 7 and 8 hold the validity dates and go through DtHelper.FormatDt.
                    // Every cell is HTML-encoded before it is added.
                    if (i == 7 || i == 8)
                    {
                        var td1 = ds.Tables[0].Rows[k][i];
                        td1 = DtHelper.FormatDt(td1);
                        strTable = strTable + "<td>" + HttpUtility.HtmlEncode(td1?.ToString()) + "</td>";
                    }
                    else
                    {
                        strTable = strTable + "<td>" + HttpUtility.HtmlEncode(ds.Tables[0].Rows[k][i]?.ToString()) + "</td>";
                    }
                }

                strTable += "</tr>";
            }
            strTable += "</table>";
            lbl_result.Text = strTable;
        }

      
    }
}
