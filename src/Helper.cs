/*
 * Static helpers for an ASP.NET Web Forms purchasing site: audit logging, session-cached role
 * checks, attachment rows, property copying, cached parameter lookup, admin-only page bases, date
 * formatting, quote price recalculation, HTML and calendar mail, and mapping between Panel
 * controls and table rows. Most helpers read the current request, session or user through
 * HttpContext.Current and UserHelper, so they only work inside a request, and they reach the
 * database through DBHelper.Instance. Add, Edit, Restore and Detail in ORMHelper all rely on one
 * naming rule: a control's ID, minus a dt_, ddl_ or rbl_ prefix, is a column name. Fix2Price reads
 * the materialfee that Fix1Material writes, so a fresh quote price needs Fix1Material to run
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using NPOI.HPSF;
using NPOI.POIFS.FileSystem;
using NPOI.SS.UserModel;
using System.Web.UI;
using System.Web.UI.WebControls;
/// <summary>
/// Log 的摘要说明
/// </summary>
public class LogHelper
{
    /// <summary>
    /// Writes one audit row to purchase_logs with the current user name and client IP. keyid is
    /// typed object so integer and string keys can both be stored.
    /// </summary>
    public static void InsertLog(string actionCat, string actionDetail, object keyid, string description)
    {
        SqlParameter[] ps = new SqlParameter[]
        {
            new SqlParameter("@opname", UserHelper.GetUserName),
            new SqlParameter("@actionCat", actionCat),
            new SqlParameter("@actionDetail", actionDetail),
            new SqlParameter("@keyid", keyid),
              new SqlParameter("@ip", HttpContext.Current.Request.UserHostAddress),
            new SqlParameter("@description", description)
        };

        // opdate comes from GETDATE(), so log times follow the database server's clock, not the
        // web server's.
        string sqlCmd = @" insert into purchase_logs(opname,opdate,actionCat,actionDetail,description,keyid,ip) values (@opname,GETDATE(),@actionCat,@actionDetail,@description,@keyid,@ip) ";

        DBHelper.Instance.ExeNonquery(sqlCmd, ps);
    }
}
/// <summary>
/// Role 的摘要说明
/// </summary>
public class RoleHelper
{
    /// <summary>
    /// True for members of the "administrators" role; the answer is cached in session under
    /// "isadmin" by GetRole.
    /// </summary>
    public static bool IsAdmin
    {
        get
        {
            return GetRole("isadmin", "administrators");

        }

    }
    /// <summary>
    /// Same as IsAdmin, for the "audit" role, cached under "isaudit".
    /// </summary>
    public static bool IsAudit
    {
        get
        {
            return GetRole("isaudit", "audit");

        }

    }

    /// <summary>
    /// Returns a cached session flag when one exists; otherwise it asks UserHelper and caches only
    /// a positive answer. A user who is not in the role therefore gets checked against UserHelper
    /// again on every call, and a role granted later is still picked up. Any value stored under the
    /// key must parse as a bool.
    /// </summary>
    static bool GetRole(string key, string rolelist)
    {
        bool inRole = false;

        if (HttpContext.Current.Session[key] != null)
        {
            // bool.Parse accepts "True"/"False" in any case; any other stored value throws here.
            inRole = bool.Parse(HttpContext.Current.Session[key].ToString());
        }
        else
        {
            if (UserHelper.IsInAnyRoles(rolelist))
            {
                inRole = true;

                HttpContext.Current.Session[key] = true;

            }
        }


        return inRole;

    }
    /// <summary>
    /// Both arguments are semicolon-separated role lists, compared case-insensitively as whole
    /// entries. Example: SearchRole "Admin;Buyer" and MyRole "buyer;viewer" split into
    /// {"admin","buyer"} and {"buyer","viewer"}; "buyer" matches, so the result is true.
    /// </summary>
    public static bool IsInAnyRoles(string SearchRole, string MyRole)
    {
        // Any SearchRole containing "all roles" grants access without looking at the user's roles.
        if (SearchRole.ToLower().Contains("all roles"))
        {
            return true;

        }
        else //检索是否属于某个可操作的角色

        {
            string[] roles = MyRole.ToLower().Split(';');

            string[] srole = SearchRole.ToLower().Split(';');

            //循环检索，如果当前用户的角色属于授权列表中，就可以操作 
            foreach (string role in roles)
            {
                // Skips the empty entries that a leading, trailing or doubled ';' in MyRole
                // produces.
                if (!String.IsNullOrEmpty(role))
                {
                    foreach (string r in srole)
                    {
                        if (role == r.ToLower())
                        {

                            //有一个符合则返回 
                            return true;

                        }
                    }
                }

            }

            //没有符合则返回假 
            return false;

        }
    }
}


/// <summary>
/// Attachment 的摘要说明
/// </summary>
public class AttachHelper
{
    //添加附件
    public static string AddAttach(int uid, string username, string dt, string filename, string filepath, string types = "", string guid = "")
    {
        // The insert and SCOPE_IDENTITY() run in one batch, so the scalar returned is the id
        // generated by this insert and not one created by a trigger or another session.
        string sqlcmd = "insert into attachments (opuid,opname,opdate,filename,filepath,types,guid) values (@opuid,@opname,@opdate,@filename,@filepath,@types,@guid)  select SCOPE_IDENTITY() ";


        SqlParameter[] ps = new SqlParameter[] {    new SqlParameter("@opuid",uid),

                                                       new SqlParameter("@opname",username),
                                                       new SqlParameter("@opdate",dt),
                                                          new SqlParameter("@filename",filename),
                                                             new SqlParameter("@filepath",filepath),
                                                    new SqlParameter("@types",types),
                                                    new SqlParameter("@guid",guid)
                                                     
                                                   };

       // SCOPE_IDENTITY() returns a numeric value, so the string handed back is the plain number,
       // such as "42", and callers parse it themselves.
       var rst= DBHelper.Instance.ExeScalar(sqlcmd, ps);
       return rst.ToString();

    }
}
/// <summary>
/// CopyRight 的摘要说明
/// </summary>
public class CopyRight
{
    /// <summary>
    /// On any host other than one fixed domain or localhost, the page shows an expiry message once
    /// the bin folder is more than 60 days old. Example: a bin folder created 61 days ago plus 60
    /// days is a moment in the past, so Helper.Result receives the message.
    /// </summary>
    public static void Check(System.Web.UI.Page page)
    {
        string host = HttpContext.Current.Request.Url.Host.ToLower();
        if (host.Contains("zalvatro.org") || host.Contains("localhost"))
        {

        }
        else
        {
            // MapPath resolves "../bin" relative to the requested page's folder, so this assumes
            // the page sits one level below the application root.
            if (Directory.GetCreationTime(HttpContext.Current.Server.MapPath("../bin")).AddDays(60) < System.DateTime.Now)
            {
                Helper.Result(page, "试用版60天已经到期，如需继续使用，请访问官网, http://www.zalvatro.org ");
            }
        }

    }
}
/// <summary>
/// ModelTools 的摘要说明
/// </summary>
public class ModelTools
{
    //属性复制
    public static void CopyModel(object target, object source, string exclude = "")
    {
        // Copies values by property name between objects that may be of different types. Only
        // names present on both and writable on the target are set; id, guid, guid2, createdate,
        // isu8 and the single name in exclude are never copied, so the target keeps its identity
        // and creation fields. A same-named property of an incompatible type makes SetValue throw.
        Type t1 = target.GetType();
        Type t2 = source.GetType();

        PropertyInfo[] properties = t2.GetProperties();

        //取得source属性的引用
        foreach (PropertyInfo p in properties)
        {
            PropertyInfo pinfo = t1.GetProperty(p.Name); //取得target属性的引用
            if (pinfo != null)
            {
                if (pinfo.CanWrite)
                {
                    // exclude holds one property name; the default "" matches no property, so
                    // nothing extra is skipped.
                    if (p.Name != "id" && p.Name != "guid" &&
                        p.Name != "guid2" && p.Name != "createdate"

                        && p.Name != "isu8" && p.Name != exclude)
                        pinfo.SetValue(target, p.GetValue(source));  //将source属性的值赋给target的相同属性


                }
            }
        }
    }
}
/// <summary>
/// Param 的摘要说明
/// </summary>
public class Param
{
    //取数据字典
    public static DataView GetParam(string key)
    {
        // The whole purchase_param table is cached under one key and filtered per call, so every
        // key shares one query result until the cache entry is replaced.
        string k = "purchase_param_";
        string sql = @" select * from purchase_param   order by issystem desc, orderid asc, id asc ";
        // The cast uses as, so a cache entry that is not a DataSet gives null here and the next
        // line throws.
        DataSet ds = Helper.GetCache(k, sql) as DataSet;

        // A new DataView per call keeps this filter from changing the view other callers hold over
        // the shared cached table; rows keep the query order (system rows first, then orderid,
        // then id).
        DataView dv = new DataView(ds.Tables[0]);
        // Single quotes are doubled so a key containing ' stays a string literal in the RowFilter
        // expression; a null key becomes '' and matches only rows whose types is empty.
        dv.RowFilter = "types='" + (key ?? "").Replace("'", "''") + "'";

        return dv;
    }
}
/// <summary>
/// AdmBase
/// </summary>
public class AdmBase : System.Web.UI.Page
{

    /// <summary>
    /// Runs during page Init; users who are not administrators are sent to deny.aspx one folder up.
    /// Response.Redirect with one argument ends the response, so the page's later events do not run
    /// for them.
    /// </summary>
    public void Page_Init()
    {

        if (!RoleHelper.IsAdmin)
        {
            Response.Redirect("../deny.aspx");
        }
    }

}
/// <summary>
/// AdmMaster
/// </summary>
public class AdmMaster : System.Web.UI.MasterPage
{

    /// <summary>
    /// Same admin gate as AdmBase, applied through a master page so every content page using it is
    /// covered.
    /// </summary>
    public void Page_Init()
    {

        if (!RoleHelper.IsAdmin)
        {
            Response.Redirect("../deny.aspx");
        }
    }
}


/// <summary>
/// Formats values read from data rows. The FormatDt family answers "--" for empty, year-1900 or
/// unparsable values; the GetDay family answers "" for empty or 1900-prefixed values and lets parse
/// errors throw; FormatDate, FormatShortDt and FormatDateNoYear only special-case the empty string.
/// Year 1900 is the placeholder ORMHelper stores for blank dates.
/// </summary>
public class DtHelper
{
    /// <summary>
    /// dt is converted with ToString(), so DBNull gives "" and returns "--"; a null reference
    /// throws before the check.
    /// </summary>
    public static string FormatDt(object dt)
    {
        if (dt.ToString() == "")
        {
            return "--";
        }
        else
        {
            try
            {
                DateTime d = DateTime.Parse(dt.ToString());

                // '1900-1-1' is what Add and Edit store for a blank date box, so it is shown as
                // empty.
                if (d.Year == 1900)
                    return "--";

                return d.ToString("yyyy-MM-dd");
            }
            catch
            {
                return "--";
            }
        }
    }

    /// <summary>
    /// Same rules as FormatDt, printed as month-day only.
    /// </summary>
    public static string FormatDt2(object dt)
    {
        if (dt.ToString() == "")
        {
            return "--";
        }
        else
        {
            try
            {
                DateTime d = DateTime.Parse(dt.ToString());

                if (d.Year == 1900)
                    return "--";

                return d.ToString("MM-dd");
            }
            catch
            {
                return "--";
            }
        }
    }

    /// <summary>
    /// Same rules as FormatDt, with hours and minutes added.
    /// </summary>
    public static string FormatDtShort(object dt)
    {
        if (dt.ToString() == "")
        {
            return "--";
        }
        else
        {
            try
            {
                DateTime d = DateTime.Parse(dt.ToString());

                if (d.Year == 1900)
                    return "--";

                return d.ToString("yyyy-MM-dd HH:mm");
            }
            catch
            {
                return "--";
            }
        }
    }

    /// <summary>
    /// DayOfWeek numbers Sunday as 0, which is why the array starts with 周日.
    /// </summary>
    public static string Week(DateTime dt)
    {
        string[] week = new string[] { "周日", "周一", "周二", "周三", "周四", "周五", "周六" };

        return week[(int)dt.DayOfWeek];

    }

    /// <summary>
    /// Today's date on the web server's clock, as yyyy-MM-dd.
    /// </summary>
    public static string GetDay()
    {
        return System.DateTime.Now.ToString("yyyy-MM-dd");
    }

    /// <summary>
    /// The 1900 check looks at the start of the string form, so it only catches the placeholder
    /// when that form begins with the year; text that does not parse makes DateTime.Parse throw.
    /// </summary>
    public static string GetDay(object dt)
    {
        string d = dt.ToString();
        if (d == "" || d.StartsWith("1900"))
        {

            return "";
        }

        return DateTime.Parse(d).ToString("yyyy-MM-dd");
    }

    /// <summary>
    /// Same rules as GetDay, printed as month-day.
    /// </summary>
    public static string GetShortDay(object dt)
    {
        string d = dt.ToString();
        if (d == "" || d.StartsWith("1900"))
        {
            return "";
        }

        return DateTime.Parse(d).ToString("MM-dd");
    }

    /// <summary>
    /// Same rules as GetDay, printed with hours and minutes.
    /// </summary>
    public static string GetDayTime(object dt)
    {
        string d = dt.ToString();
        if (d == "" || d.StartsWith("1900")) return "";
        return DateTime.Parse(d).ToString("yyyy-MM-dd HH:mm");


    }
    /// <summary>
    /// Same rules as GetDay, printing only hours and minutes.
    /// </summary>
    public static string GetTime(object dt)
    {
        string d = dt.ToString();
        if (d == "" || d.StartsWith("1900")) return "";
        return DateTime.Parse(d).ToString("HH:mm");


    }

    /// <summary>
    /// Only the empty string is special here, so a stored 1900 placeholder prints as "1900-01-01
    /// 00:00".
    /// </summary>
    public static string FormatDate(object dt)
    {
        string d = dt.ToString();
        if (d == "") return "";

        return DateTime.Parse(d).ToString("yyyy-MM-dd HH:mm");

    }

    /// <summary>
    /// Like FormatDate but date only; the 1900 placeholder prints as "1900-01-01".
    /// </summary>
    public static string FormatShortDt(object dt)
    {
        string d = dt.ToString();
        if (d == "") return "";

        return DateTime.Parse(d).ToString("yyyy-MM-dd");

    }
    /// <summary>
    /// Like FormatDate but month-day only; the 1900 placeholder prints as "01-01".
    /// </summary>
    public static string FormatDateNoYear(object dt)
    {
        string d = dt.ToString();
        if (d == "") return "";

        return DateTime.Parse(d).ToString("MM-dd");

    }
}
/// <summary>
/// Recalculates a quote's costs inside the database: item cost converted through currency rates,
/// then labour, overhead, profit, adjustment and tooling into the final price.
/// </summary>
public class FixPrice
{ 

    #region 修正报价单
    /// <summary>
    /// 物料费
    /// </summary>
    public static string GetMaterial(int id)
    {
        // Sums num*price*rate over the quote's items, taking each item's rate from the
        // purchase_param row whose paramname equals its currency. id is an int, so concatenating
        // it yields only digits.
        string sqlCmd = @"

 
select SUM(num*price*rate) from
(
select id, num,Price,Currency from purchase_quote_items where quoteid=" + id + @"
) A 
inner join 
(
SELECT  paramname, types,rate   FROM purchase_param where types='currency'
)B on A.Currency=B.paramname

 ";
        
        var o = DBHelper.Instance.ExeScalar(sqlCmd);
        // SUM over no rows comes back as a database null; whether that arrives as null or DBNull,
        // the result is an empty string.
        return o == null ? "" : o.ToString();
    }

    public static void Fix1Material(string  id)
    {
        // The inner join drops any item whose currency has no 'currency' row in purchase_param.
        // With no matching items (or none with a price), materialfee is set to 0. Example: 10 x 3
        // at rate 1 plus 5 x 2 at rate 7 gives 30 + 70 = 100.
        string sqlCmd = @"

declare @sum decimal(10,4)

select @sum=SUM(num*price*rate) from
(
select id, num,Price,Currency from purchase_quote_items where quoteid=@id
)
A 
inner join 
(
SELECT  paramname, types,rate   FROM purchase_param where types='currency'
)B on A.Currency=B.paramname

 
 update purchase_quote set materialfee=isnull(@sum,0) from purchase_quote where id=@id";

        // The id is sent as a string parameter; SQL Server converts it when comparing with the
        // integer id columns, so non-numeric text fails with a conversion error.
        SqlParameter[] ps = new SqlParameter[] { new SqlParameter("@id", id) };


        DBHelper.Instance.ExeNonquery(sqlCmd, ps);
    }

    /// <summary>
    /// 修正计算费用
    /// </summary>
    public static void Fix2Price(string id)
    {

        // Reads the stored rates and fees, derives each fee from materialfee + workfee, and writes
        // them back. Example: materialfee 100, workhour 2, workprice 50 gives workfee 100 and a
        // base of 200; mgrrate 10, profitrate 15 and adjustrate 5 give fees 20, 30 and 10;
        // toolingcost 40 makes price 200*130/100 + 40 = 300. A null in any input column makes the
        // derived values null, and decimal(10,4) caps each value below one million.
        string sqlCmd = @"

 
declare @materialfee decimal(10,4) 

declare @workhour decimal(10,4)
declare @workprice decimal(10,4)

declare @workfee decimal(10,4)

declare @mgrrate decimal(10,4)
declare @mgrfee decimal(10,4) 
 
declare @profitrate decimal(10,4)
declare @profitfee decimal(10,4)

declare @adjustrate decimal(10,4)
declare @adjustfee decimal(10,4)

declare @toolingcost decimal(10,4)
declare @price decimal(10,4)

declare @id int

set @id=@qid

select 
   @materialfee=materialfee, 
  
   @workhour=workhour,
   @workprice=workprice,
 
 
   @mgrrate=mgrrate, 
   @profitrate=profitrate ,

  @adjustrate=adjustrate,
  @toolingcost=toolingcost
   from purchase_quote where id=@id


set  @workfee=@workhour * @workprice

set @mgrfee= (@materialfee+@workfee) * @mgrrate/100.0 

set @profitfee=(@materialfee+@workfee) * @profitrate /100.0  

set @adjustfee= (@materialfee+@workfee) * @adjustrate /100.0 
 
set @price= (@materialfee+@workfee) * (100+@mgrrate+@profitrate+@adjustrate)/100.0 +@toolingcost ;

update purchase_quote set price=@price, mgrfee=@mgrfee, profitfee=@profitfee, adjustfee=@adjustfee, workfee=@workfee where id=@id


";

        // The batch copies @qid into a local @id; an id with no quote row leaves every variable
        // null and the update changes nothing.
        SqlParameter[] ps = new SqlParameter[] { new SqlParameter("@qid", id) };


        DBHelper.Instance.ExeNonquery(sqlCmd, ps);
    }

    
    #endregion
}
/// <summary>
/// Builds mail bodies from HTML templates and sends meeting invitations as iCalendar alternate
/// views.
/// </summary>
public class MailHelper
{

    /// <summary>
    /// HTML-encodes a value, then turns the encoded &lt;br&gt; back into a real tag, because Add
    /// and Edit store typed line breaks as &lt;br&gt;. Null and DBNull both become an empty string.
    /// </summary>
    static string HtmlText(object value)
    {
        return HttpUtility.HtmlEncode(Convert.ToString(value)).Replace("&lt;br&gt;", "<br>");
    }

    public static string GetMailContentQuote(int quoteid)
    {
        // One batch returns two tables: the quote header in Tables[0] and its items in Tables[1],
        // with columns aliased to the same names the BOM mail uses so both row loops read
        // identical columns.
        DataSet ds = DBHelper.Instance.ExeDataSet(" select * from purchase_quote where id=" + quoteid.ToString() + ";  select itemcode,itemname, num quantity,unit uom,mpn,maker manufacturer,remarks note from purchase_quote_items where quoteid=" + quoteid.ToString());


        // The template holds $name$ placeholders, each replaced by plain string substitution of
        // every occurrence.
        string tpl = System.IO.File.ReadAllText(HttpContext.Current.Server.MapPath("~/template/Quote.htm"));

        // A quote id with no row makes this indexer throw.
        DataRow dr = ds.Tables[0].Rows[0];

        tpl = tpl.Replace("$quotecode$", HtmlText(dr["quotecode"]));
        tpl = tpl.Replace("$productcode$", HtmlText(dr["productcode"]));
        tpl = tpl.Replace("$revision$", HtmlText(dr["revision"]));
        tpl = tpl.Replace("$productname$", HtmlText(dr["productname"]));
        tpl = tpl.Replace("$customercode$", HtmlText(dr["customercode"]));
        tpl = tpl.Replace("$customername$", HtmlText(dr["customername"]));
        tpl = tpl.Replace("$sellname$", HtmlText(dr["sellname"]));
        // An empty quotedate makes Convert.ToDateTime throw on the empty string.
        tpl = tpl.Replace("$quotedate$", Convert.ToDateTime(dr["quotedate"].ToString()).ToString("yyyy-MM-dd"));
        // Numeric fields are inserted with their default ToString and without encoding.
        tpl = tpl.Replace("$toolingcost$", dr["toolingcost"].ToString());
        tpl = tpl.Replace("$workhour$", dr["workhour"].ToString());
        tpl = tpl.Replace("$note$", HtmlText(dr["note"]));

        tpl = tpl.Replace("$mgrrate$", dr["mgrrate"].ToString());
        tpl = tpl.Replace("$profitrate$", dr["profitrate"].ToString());
        tpl = tpl.Replace("$materialfee$", dr["materialfee"].ToString());
        tpl = tpl.Replace("$mgrfee$", dr["mgrfee"].ToString());
        tpl = tpl.Replace("$profitfee$", dr["profitfee"].ToString());

        tpl = tpl.Replace("$price$", dr["price"].ToString());


        string strtr = "<table class=tbl>";

        strtr += "<tr>\r\n<td width=80>Code</td> \r\n<td  width=100>Name</td>  \r\n<td  width=80>Quantity</td> \r\n<td  width=80>UOM</td> \r\n<td  width=80>MPN</td>\r\n<td  width=80>Manufacture</td> \r\n<td  width=300>Note</td>  </tr>";

        // DataRow column lookup falls back to a case-insensitive match, so "Quantity" and
        // "Manufacturer" find the lowercase aliases from the query.
        foreach (DataRow r in ds.Tables[1].Rows)
        {
            string str = "<tr>";
            str += "<td>" + HtmlText(r["itemcode"]) + "</td>";
            str += "<td>" + HtmlText(r["itemname"]) + "</td>";
            str += "<td>" + HtmlText(r["Quantity"]) + "</td>";
            str += "<td>" + HtmlText(r["uom"]) + "</td>";
            str += "<td>" + HtmlText(r["mpn"]) + "</td>";
            str += "<td>" + HtmlText(r["Manufacturer"]) + "</td>";
            str += "<td>" + HtmlText(r["Note"]) + "</td>";

            str += "</tr>";

            strtr += str;

        }

        strtr += "</table>";

        // $detail$ is replaced last, so placeholder-like text inside item rows is never
        // substituted by the earlier replacements.
        tpl = tpl.Replace("$detail$", strtr);

        return tpl;

    }


    /// <summary>
    /// Same layout as the quote mail, built from purchase_bom and its items linked by bomid.
    /// </summary>
    public static string GetMailContentBom(int bid)
    {
        // Same two-table batch as the quote mail; mcode and mname are aliased to itemcode and
        // itemname so the row loop matches.
        DataSet ds = DBHelper.Instance.ExeDataSet(" select * from purchase_bom where id=" + bid.ToString() + "; select mcode itemcode, mname itemname, num quantity,unit uom,mpn,maker manufacturer,note from purchase_bom_items where bomid=" + bid.ToString());


        string tpl = System.IO.File.ReadAllText(HttpContext.Current.Server.MapPath("~/template/bom.htm"));

        DataRow dr = ds.Tables[0].Rows[0];


        tpl = tpl.Replace("$productcode$", HtmlText(dr["productcode"]));
        tpl = tpl.Replace("$productname$", HtmlText(dr["productname"]));
        tpl = tpl.Replace("$revision$", HtmlText(dr["revision"]));
        tpl = tpl.Replace("$designname$", HtmlText(dr["designname"]));
        // An empty designdate makes Convert.ToDateTime throw here.
        tpl = tpl.Replace("$designdate$", Convert.ToDateTime(dr["designdate"].ToString()).ToString("yyyy-MM-dd"));
        tpl = tpl.Replace("$customercode$", HtmlText(dr["customercode"]));
        tpl = tpl.Replace("$customername$", HtmlText(dr["customername"]));
        tpl = tpl.Replace("$note$", HtmlText(dr["note"]));

        string strtr = "<table class=tbl>";

        strtr += "<tr>\r\n<td width=80>Code</td> \r\n<td  width=100>Name</td>  \r\n<td  width=80>Quantity</td> \r\n<td  width=80>UOM</td> \r\n<td  width=80>MPN</td>\r\n<td  width=80>Manufacture</td> \r\n<td  width=300>Note</td>  </tr>";

        foreach (DataRow r in ds.Tables[1].Rows)
        {
            string str = "<tr>";
            str += "<td>" + HtmlText(r["itemcode"]) + "</td>";
            str += "<td>" + HtmlText(r["itemname"]) + "</td>";
            str += "<td>" + HtmlText(r["Quantity"]) + "</td>";
            str += "<td>" + HtmlText(r["uom"]) + "</td>";
            str += "<td>" + HtmlText(r["mpn"]) + "</td>";
            str += "<td>" + HtmlText(r["Manufacturer"]) + "</td>";
            str += "<td>" + HtmlText(r["Note"]) + "</td>";

            str += "</tr>";

            strtr += str;

        }

        strtr += "</table>";

        tpl = tpl.Replace("$detail$", strtr);


        return tpl;

    }

    /// <summary>
    /// Does nothing unless the web.config setting issendmeetingrequest is "1". Otherwise it reads
    /// SMTP settings from ~/app_data/email.xml, builds the iCalendar text, attaches it as a
    /// text/calendar alternate view and sends synchronously; send errors propagate after cleanup.
    /// Recipients are only those attendees containing '@', the same filter BuildIcsFormatString
    /// uses for ATTENDEE lines.
    /// </summary>
    public static void SendMeetingRequest(DateTime startTime, DateTime endTime,  string location, string subject, string description, string[] attendees, string  guid, bool iscancel, string orgUsername,string orgEmail,bool isSelf,int seq)
    {
        if (Helper.GetWebconfig("issendmeetingrequest") == "1")
        {

            System.Data.DataTable dt = Helper.ReadConfigXml("~/app_data/email.xml");

            string username = Helper.ReadConfigValue(dt, "username");
            string password = Helper.ReadConfigValue(dt, "password");
            string smtp = Helper.ReadConfigValue(dt, "smtp");
            string mail = Helper.ReadConfigValue(dt, "mail");
            // int.Parse on this value later throws if the port setting is missing or not numeric.
            string port = Helper.ReadConfigValue(dt, "port");
            string organizer= Helper.ReadConfigValue(dt, "organizer");


            bool isssl = false;
            // A missing or unreadable isssl setting is treated as plain SMTP.
            try
            {
                isssl = Helper.ReadConfigValue(dt, "isssl") == "1";
            }
            catch { }

            // The configured sender address doubles as the organizer address when isSelf is true.
            string smtpAccount = mail;

            string icsFormat = BuildIcsFormatString(startTime, endTime, location, subject, description, attendees, guid,iscancel,orgUsername,orgEmail,organizer,smtpAccount,isSelf,seq);
            System.Net.Mime.ContentType ct;
            // The MIME method parameter has to agree with the METHOD line inside the calendar text
            // so clients treat the mail as a request or a cancellation.
            if (iscancel)
            {
                ct = new System.Net.Mime.ContentType("text/calendar; method=CANCEL");
            }
            else
            {
                ct = new System.Net.Mime.ContentType("text/calendar; method=REQUEST");
            }
            System.Net.Mail.AlternateView avCal = System.Net.Mail.AlternateView.CreateAlternateViewFromString(icsFormat, ct);
            System.Net.Mail.MailMessage objMessage = new System.Net.Mail.MailMessage();

            if (attendees != null)
            {
                foreach (var name in attendees)
                {
                    if (name.Contains("@"))
                    {
                        objMessage.To.Add(name);
                    }
                }
            }

            objMessage.From = new System.Net.Mail.MailAddress(mail);

            objMessage.AlternateViews.Add(avCal);
            objMessage.IsBodyHtml = true;
            objMessage.Subject = subject;
            // Only location is HTML-encoded in this body; the subject goes into the message
            // subject line instead.
            objMessage.Body = "时间:" + string.Format("{0:yyyy-MM-dd HH:mm}", startTime) + " - " + string.Format("{0:yyyy-MM-dd HH:mm}", endTime) + ". 位置 " + HttpUtility.HtmlEncode(location);


            System.Net.Mail.SmtpClient objSmtpClient = new System.Net.Mail.SmtpClient(smtp, int.Parse(port));
            objSmtpClient.EnableSsl = isssl;
            System.Net.NetworkCredential basicCredential = new System.Net.NetworkCredential(username, password);
            objSmtpClient.UseDefaultCredentials = false;
            objSmtpClient.Credentials = basicCredential;
            try
            {
                objSmtpClient.Send(objMessage);
            }
            finally
            {
                // Both objects are disposed in finally, so the SMTP connection is released even
                // when Send throws.
                objSmtpClient.Dispose();
                objMessage.Dispose();
            }


        }
    }

    /// <summary>
    /// Produces a single-event VCALENDAR with a 15-minute reminder. Calendar clients match later
    /// updates and cancellations by UID and treat a higher SEQUENCE as newer, so callers must reuse
    /// the same guid and raise seq for each change. isSelf picks the organizer from email.xml
    /// instead of the given person.
    /// </summary>
    public static string BuildIcsFormatString(DateTime startTime, DateTime endTime, string location, string subject, string description, string[] attendees, string guid, bool iscancel, string orgUsername,string orgEmail,string sysOrganizer,string sysEmail,bool isSelf,int seq)
    {



        //获取时区
        int tz = int.Parse(Helper.GetWebconfig("timezone"));
        //+ 时区
        startTime = startTime.AddHours(tz);
        // Start and end are shifted by the whole-hour timezone setting and then written with a
        // trailing Z, so the setting has to turn the caller's times into UTC. Example: 09:00 with
        // timezone -8 becomes DTSTART …T010000Z.
        endTime = endTime.AddHours(tz);


        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.AppendLine("BEGIN:VCALENDAR");
        sb.AppendLine("VERSION:2.0");
        if (iscancel)
        {
            sb.AppendLine("METHOD:CANCEL");
            sb.AppendLine("STATUS:CANCELLED");
        }
        else
        {
            sb.AppendLine("METHOD:REQUEST");
        }

        sb.AppendLine("BEGIN:VEVENT");



        if (attendees != null)
        {
            foreach (string name in attendees)
            {
                if (name.Contains("@"))
                {
                    sb.AppendLine("ATTENDEE;ROLE=REQ-PARTICIPANT;RSVP=TRUE:mailto:" + name);
                }
            }
        }

    

        sb.AppendLine("CLASS:PUBLIC");
        // CREATED and DTSTAMP use UtcNow directly and are not shifted by the timezone setting.
        sb.AppendLine(string.Format("CREATED:{0:yyyyMMddTHHmmssZ}", DateTime.UtcNow));
        sb.AppendLine("DESCRIPTION:" + description);
        sb.AppendLine(string.Format("DTEND:{0:yyyyMMddTHHmmssZ}", endTime));
        sb.AppendLine(string.Format("DTSTAMP:{0:yyyyMMddTHHmmssZ}", DateTime.UtcNow));
        sb.AppendLine(string.Format("DTSTART:{0:yyyyMMddTHHmmssZ}", startTime));

        if (isSelf)
        {
            sb.AppendLine("ORGANIZER;CN=\"" + sysOrganizer + "\":mailto:" + sysEmail);
        }
        else
        {
            sb.AppendLine("ORGANIZER;CN=\"" + orgUsername + "\":mailto:" + orgEmail);
        }
        



        sb.AppendLine("SEQUENCE:" + seq.ToString());
        sb.AppendLine("UID:" + guid);
        sb.AppendLine("LOCATION:" + location);
        sb.AppendLine("SUMMARY;LANGUAGE=en-us:" + subject);
        sb.AppendLine("BEGIN:VALARM");
        sb.AppendLine("TRIGGER:-PT15M");
        sb.AppendLine("ACTION:DISPLAY");
        sb.AppendLine("DESCRIPTION:Reminder");
        sb.AppendLine("END:VALARM");
        sb.AppendLine("END:VEVENT");
        sb.AppendLine("END:VCALENDAR");

        return sb.ToString();
    }




}
/// <summary>
/// Maps the direct child controls of a Panel onto columns of a table: a control's ClientID, minus
/// any dt_, ddl_ or rbl_ prefix, is the column name. Values go through numbered SqlParameters;
/// table names, ids and user ids are concatenated into the SQL.
/// </summary>
public class ORMHelper
{

    static string AddParam(List<SqlParameter> ps, object value)
    {
        string name = "@p" + ps.Count.ToString();
        ps.Add(new SqlParameter(name, value ?? (object)""));
        return name;
    }

    static string HtmlText(object value)
    {
        return HttpUtility.HtmlEncode(Convert.ToString(value)).Replace("&lt;br&gt;", "<br>");
    }

    /// <summary>
    /// 增加
    /// </summary>
    public static object Add(Panel pnl, string dbName, string excludeID)
    {
        int uid = UserHelper.GetUserId;
        string uname = UserHelper.GetUserName;
        // Normalizes the exclusion list so "a,b" becomes ";a;b;" and Contains(";" + id + ";")
        // matches whole IDs only. Exclusions use the full ID with its prefix, such as dt_duedate.
        excludeID = excludeID.Replace(",", ";");
        if (!excludeID.StartsWith(";"))
        {
            excludeID = ";" + excludeID;
        }
        if (!excludeID.EndsWith(";"))
        {
            excludeID = excludeID + ";";
        }

        List<SqlParameter> ps = new List<SqlParameter>();

        string sqlCmd = " insert into  " + dbName + " (createdate,opdate, ";

        string fieldName = "";
        foreach (Control item in pnl.Controls)
        {
             

            fieldName = item.ClientID;

            if (item is TextBox)
            {
                if (!excludeID.Contains(";" + fieldName + ";"))
                {
                    // A TextBox named dt_duedate writes column duedate; other TextBoxes use their
                    // ID unchanged.
                    if (fieldName.StartsWith("dt_"))
                    {
                        sqlCmd = sqlCmd + fieldName.Substring(3) + ", ";
                    }
                    else
                    {
                        sqlCmd = sqlCmd + fieldName + ", ";


                    }
                }
            }
            if (item is DropDownList)
            {
                if (!excludeID.Contains(";" + fieldName + ";"))
                {
                    if (fieldName.StartsWith("ddl_"))
                    {
                        sqlCmd = sqlCmd + fieldName.Substring(4) + ", ";
                    }
                    else
                    {
                        sqlCmd = sqlCmd + fieldName + ", ";


                    }
                }
            }
            if (item is RadioButtonList)
            {
                if (!excludeID.Contains(";" + fieldName + ";"))
                {
                    if (fieldName.StartsWith("rbl_"))
                    {
                        sqlCmd = sqlCmd + fieldName.Substring(4) + ", ";
                    }
                    else
                    {
                        sqlCmd = sqlCmd + fieldName + ", ";


                    }
                }
            }
        }

        sqlCmd = sqlCmd + " opname,opuid)  values( getdate(), getdate(), ";


        foreach (Control item in pnl.Controls)
        {
            fieldName = item.ClientID;
            if (item is TextBox)
            {
                TextBox t = (TextBox)item;
                if (!excludeID.Contains(";" + fieldName + ";"))
                {
                    if (fieldName.StartsWith("dt_"))
                    {
                        // A blank date box stores the '1900-1-1' placeholder that DtHelper and
                        // Restore read back as empty.
                        if (t.Text == "")
                            sqlCmd += "'1900-1-1', ";
                        else
                            sqlCmd = sqlCmd + AddParam(ps, t.Text) + " ,";
                    }
                    else
                    {
                        sqlCmd = sqlCmd + AddParam(ps, t.Text.Replace("\r\n", "<br>")) + " ,";


                    }
                }
            }
            if (item is DropDownList)
            {
                if (!excludeID.Contains(";" + fieldName + ";"))
                {
                    // SelectedItem is null only for an empty list, so every included DropDownList
                    // and RadioButtonList needs at least one item.
                    sqlCmd = sqlCmd + AddParam(ps, ((DropDownList)item).SelectedItem.Value) + " ,";

                }
            }
            if (item is RadioButtonList)
            {
                if (!excludeID.Contains(";" + fieldName + ";"))
                {
                    sqlCmd = sqlCmd + AddParam(ps, ((RadioButtonList)item).SelectedItem.Value) + " ,";

                }
            }
        }

        // opname is a parameter while opuid is an int concatenated directly; SCOPE_IDENTITY()
        // returns the new row's id as the method's result.
        sqlCmd = sqlCmd + " " + AddParam(ps, uname) + "," + uid.ToString() + " ) ;   select scope_identity();";

        object obj = DBHelper.Instance.ExeScalar(sqlCmd, ps.ToArray());

        // Clears every direct TextBox after the insert, excluded ones included, ready for the next
        // entry; list selections are kept.
        foreach (Control item in pnl.Controls)
        {
            if (item is TextBox)
            {
                ((TextBox)item).Text = "";

            }
        }

        return obj;

    }

    /// <summary>
    /// 还原
    /// </summary>
    public static void Restore(System.Web.UI.WebControls.Panel pnl, int id, string dbname, string excludeID)
    {
        excludeID = excludeID.Replace(",", ";");
        if (!excludeID.StartsWith(";"))
        {
            excludeID = ";" + excludeID;
        }
        if (!excludeID.EndsWith(";"))
        {
            excludeID = excludeID + ";";
        }



        string fieldName = "";
        string cid = "";

        string sqlCmd = " select * from " + dbname + " where id=" + id.ToString();


        DataSet ds = DBHelper.Instance.ExeDataSet(sqlCmd);

        if (ds.Tables[0].Rows.Count > 0)
        {
            DataRow dr = ds.Tables[0].Rows[0];


            foreach (Control item in pnl.Controls)
            {

                fieldName = cid = item.ClientID;

                if (item is TextBox)
                {
                    if (!excludeID.Contains(";" + fieldName + ";"))
                    {
                        TextBox t = (TextBox)item;

                        if (cid.StartsWith("dt_"))
                        {
                            cid = cid.Substring(3);
                            try
                            {
                                // A value that does not parse leaves whatever text the box already
                                // had.
                                t.Text = DateTime.Parse(dr[cid].ToString()).ToString("yyyy-MM-dd");
                            }
                            catch
                            {
                            }

                            // The stored 1900 placeholder is shown as an empty box.
                            if (t.Text == "1900-01-01")
                                t.Text = "";
                        }
                        else
                        {
                            // Reverses the <br> encoding done by Add and Edit. Every included
                            // TextBox ID must be a column of the row, or the indexer throws
                            // outside any catch.
                            t.Text = dr[cid].ToString().Replace("<br>", "\r\n");
                        }
                    }


                }

                if (item is DropDownList)
                {
                    if (!excludeID.Contains(";" + fieldName + ";"))
                    {
                        if (cid.StartsWith("ddl_"))
                        {
                            cid = cid.Substring(4);
                        }

                        DropDownList ddl = (DropDownList)item;
                        try
                        {
                            // FindByValue returns null when no item has the stored value; the
                            // resulting exception is swallowed and the list keeps its current
                            // selection.
                            ddl.Items.FindByValue(dr[cid].ToString()).Selected = true;
                        }
                        catch { }
                    }
                }
                if (item is RadioButtonList)
                {
                    if (!excludeID.Contains(";" + fieldName + ";"))
                    {
                        if (cid.StartsWith("rbl_"))
                        {
                            cid = cid.Substring(4);
                        }
                        RadioButtonList rbl = (RadioButtonList)item;
                        try
                        {
                            rbl.Items.FindByValue(dr[cid].ToString()).Selected = true;
                        }
                        catch { }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Read-only counterpart of Restore that fills Labels. Dates follow the same 1900 rule; other
    /// text is HTML-encoded with &lt;br&gt; kept so stored line breaks render.
    /// </summary>
    public static void Detail(System.Web.UI.WebControls.Panel pnl, int id, string dbname, string excludeID)
    {
        excludeID = excludeID.Replace(",", ";");
        if (!excludeID.StartsWith(";"))
        {
            excludeID = ";" + excludeID;
        }
        if (!excludeID.EndsWith(";"))
        {
            excludeID = excludeID + ";";
        }



        string fieldName = "";
        string cid = "";

        string sqlCmd = " select * from " + dbname + " where id=" + id.ToString();


        DataSet ds = DBHelper.Instance.ExeDataSet(sqlCmd);

        if (ds.Tables[0].Rows.Count > 0)
        {
            DataRow dr = ds.Tables[0].Rows[0];


            foreach (Control item in pnl.Controls)
            {

                fieldName = cid = item.ClientID;

                if (item is Label)
                {
                    if (!excludeID.Contains(";" + fieldName + ";"))
                    {
                        Label t = (Label)item;

                        if (cid.StartsWith("dt_"))
                        {
                            cid = cid.Substring(3);
                            try
                            {
                                t.Text = DateTime.Parse(dr[cid].ToString()).ToString("yyyy-MM-dd");
                            }
                            catch
                            {
                            }

                            if (t.Text == "1900-01-01")
                                t.Text = "";
                        }
                        else
                        {
                            t.Text = HtmlText(dr[cid]);
                        }
                    }


                }
            }
        }
    }


    /// <summary>
    /// 编辑
    /// </summary>
    public static int Edit(Panel pnl, int id, string dbName, string excludeID)
    {
        int uid = UserHelper.GetUserId;
        string uname = UserHelper.GetUserName;
        excludeID = excludeID.Replace(",", ";");
        if (!excludeID.StartsWith(";"))
        {
            excludeID = ";" + excludeID;
        }
        if (!excludeID.EndsWith(";"))
        {
            excludeID = excludeID + ";";
        }

        List<SqlParameter> ps = new List<SqlParameter>();

        string sqlCmd = " update  " + dbName + "  set opuid=" + uid.ToString() + ", opname=" + AddParam(ps, uname) + ", ";

        string fieldName = "";
        foreach (Control item in pnl.Controls)
        {

            // fieldName is reset from ClientID for each control, so the prefix stripped below
            // never leaks into the next control's exclusion check.
            fieldName = item.ClientID;
            if (item is TextBox)
            {
                TextBox t = (TextBox)item;
                if (!excludeID.Contains(";" + fieldName + ";"))
                {

                    if (fieldName.StartsWith("dt_"))
                    {
                        // The exclusion test above already ran on the full ID, so only the column
                        // name loses the dt_ prefix.
                        fieldName = fieldName.Substring(3);
                        if (string.IsNullOrEmpty(t.Text))
                        {
                            // A blank date box stores the '1900-1-1' placeholder, matching Add.
                            sqlCmd = sqlCmd + "   " + fieldName + "= '1900-1-1', ";
                        }
                        else
                        {
                            sqlCmd = sqlCmd + "   " + fieldName + "= " + AddParam(ps, t.Text) + ", ";
                        }
                    }
                    else
                    {
                        // Line breaks of non-date text are stored as <br>.
                        sqlCmd = sqlCmd + "   " + fieldName + "= " + AddParam(ps, t.Text.Replace("\r\n", "<br>")) + " ,";

                    }
                }


            }

            if (item is DropDownList)
            {
                if (!excludeID.Contains(";" + fieldName + ";"))
                {
                    if (fieldName.StartsWith("ddl_"))
                    {
                        fieldName = fieldName.Substring(4);
                    }
                    sqlCmd = sqlCmd + "   " + fieldName + "= " + AddParam(ps, ((DropDownList)item).SelectedItem.Value) + " ,";
                }
            }
            if (item is RadioButtonList)
            {
                if (!excludeID.Contains(";" + fieldName + ";"))
                {
                    if (fieldName.StartsWith("rbl_"))
                    {
                        fieldName = fieldName.Substring(4);
                    }
                    sqlCmd = sqlCmd + "   " + fieldName + "= " + AddParam(ps, ((RadioButtonList)item).SelectedItem.Value) + " ,";
                }
            }
        }

        // id is an int, so concatenating it yields only digits.
        sqlCmd = sqlCmd + "  opdate=getdate() where id=" + id.ToString();

        DBHelper.Instance.ExeNonquery(sqlCmd, ps.ToArray());
        return id;


    }
}
