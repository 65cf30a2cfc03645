/*
 * Serves one page of BOM rows from v_bom as JSON when called with t=get, in the shape code, msg,
 * count, data. Page_Load hands off to GetData. GetData builds a count query and a paged row query
 * that share the same key and path filters, then puts the total count beside the page rows.
 * Sorting, paging and filter values all come from request parameters.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Newtonsoft.Json;

namespace ellera.ellera
{
    public partial class Pop_Bom : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request["t"] == "get")
            {
                try
                {

                    // Response.End throws ThreadAbortException, so GetData runs inside the catch.
                    // The abort resumes when the catch exits, so nothing else is written after the
                    // JSON.
                    Response.End();

                }
                catch
                {

                    GetData();
                }
            }



        }

        public void GetData()
        {
            // A missing or non-numeric page or limit makes int.Parse throw.
            int page = int.Parse(Request["page"]);   //当前第几页
            int limit = int.Parse(Request["limit"]);   //每页几条

            // Row numbers start at 1, so page 3 with limit 10 gives st=20 and ed=30, which selects
            // Indexs 21 to 30.
            int st = (page - 1) * limit;
            int ed = page * limit;

            string orders = Request["order"];
            string fieldname = Request["field"];
            // Both values are spliced into ORDER BY. Anything other than asc or desc (in any case)
            // becomes empty, which leaves the default ascending order. A field that is not a plain
            // identifier falls back to id.
            if (orders == null || (orders.ToLower() != "asc" && orders.ToLower() != "desc"))
                orders = "";
            if (fieldname == null || !Regex.IsMatch(fieldname, "^[A-Za-z_][A-Za-z0-9_]*$"))
                fieldname = "id";
            string key=(Request["key"] ?? "").Replace("'", "''");
            string path1 = (Request["path1"] ?? "").Replace("'", "''");


            var sql_cnts = " select count(*) from v_bom where 1=1 ";

            if (key != "")
            {
                // The key is matched anywhere inside a concatenation of id, product and customer
                // codes and names, so one search term covers all of them.
                sql_cnts += " and  convert(nvarchar(10),id)+productcode+productname+customername+customercode  like '%" + key + "%' ";
            }

            if (path1 != "")
            {
                sql_cnts += " and path like '"+path1+"%'";
            }

            string dbcnt = DBHelper.Instance.ExeScalar(sql_cnts).ToString();

            // The filters appended below must stay identical to the count query; otherwise count
            // and data describe different row sets.
            string sql = " select * from (select row_number() over(order by " + fieldname + " " + orders + " ) as Indexs,   id,productname name,productcode code,revision,customername,customercode from v_bom where 1=1 ";

            if (key != "")
            {
                sql += " and convert(nvarchar(10),id)+productcode+productname+customername+customercode  like '%" + key + "%' ";
            }

            if (path1 != "")
            {
                sql += " and path like '" + path1 + "%'";
            }


            sql += " ) A  where Indexs>" + st.ToString() + " and Indexs<=" + ed.ToString();

            var ds = DBHelper.Instance.ExeDataSet(sql);

            // count is the total over all pages, while data holds only the rows of the requested
            // page.
            var result = "{\"code\":0,\"msg\":\"\",\"count\":" + dbcnt + ",\"data\":" + JsonConvert.SerializeObject(ds.Tables[0]) + "}";

            Response.Write(result);

        }
    }
}
