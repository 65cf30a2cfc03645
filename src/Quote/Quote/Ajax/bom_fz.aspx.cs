/*
 * Copies a BOM to a new revision. It checks that the source BOM's productcode has no BOM at the
 * requested revision, then inserts a copy of the header with that revision and copies every item
 * to the new id. It writes the new id, or -1 when that revision already exists.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;


namespace quote.quote.Ajax
{
    public partial class bom_fz : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

            // Both parameters are parsed before use, and a missing or malformed value throws.
            int bomid = int.Parse(Request["bomid"]);
            float revision = float.Parse(Request["revision"]);



            string sql = @" 
declare @productcode nvarchar(200)
select @productcode=productcode from purchase_bom where id=" + bomid.ToString() + @"; 
select COUNT(*) from purchase_bom where  productcode=@productcode and revision=" + revision.ToString();
            int c = int.Parse(DBHelper.Instance.ExeScalar(sql).ToString());
            if (c > 0)//存在重复，则不能复制
            { Response.Write("-1"); }
            else
            {


                sql = @" insert into purchase_bom (productcode,productname,revision,designname,designdate,catid,catname,customername,customercode,note,fm)
                                        select productcode,productname," + revision.ToString() + @",designname,designdate,catid,catname,customername,customercode,note,fm from purchase_bom  where id=" + bomid.ToString() + @"  select SCOPE_IDENTITY() ";


                // The insert and SCOPE_IDENTITY run in one batch, so nid is the id of the copied
                // header.
                object nid = DBHelper.Instance.ExeScalar(sql);

                sql = @"

insert into purchase_bom_items( 
       mcode, mname
      ,[Spec]   ,[size]    ,[kg]      ,[maker]
      ,[num]  ,[unit]   ,[cadcode]    ,[note]
      ,[bomid] )
      
SELECT    mcode, mname
      ,[Spec]   ,[size]    ,[kg]      ,[maker]
      ,[num]  ,[unit]   ,[cadcode]    ,[note]  , " + nid?.ToString() + "  FROM purchase_bom_items where bomid= " + bomid.ToString();
                // Items are copied only when an id came back.
                if (nid != null) DBHelper.Instance.ExeNonquery(sql);


                Response.Write(nid);
            }

        }
    }
}
