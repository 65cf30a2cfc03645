/*
 * Submit step for a draft BOM or quote. The record id comes from the query string, and t=quote
 * switches the target from purchase_bom to purchase_quote. On first load, the two drop-downs list
 * users holding the first- and second-stage roles. On submit, the record leaves draft and the
 * chosen approvers are written. The first chosen approver becomes the waiting user and, when mail
 * is on, gets an email. With no approver chosen, the record is approved at once. The pick passes
 * between methods as "uid$name".
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace bid.bid
{
    public partial class NextStep : System.Web.UI.Page
    {

        /// <summary>
        /// id is kept as text, but Page_Load always sets it to an integer string, so it can be
        /// placed into SQL as a number.
        /// </summary>
        string id = "0";
      public  string username = "";
      public int uid = 0;
      /// <summary>
      /// isbom is recomputed on every request from t, so button postbacks see the same value as
      /// long as the URL keeps its query string.
      /// </summary>
      public bool isbom = true;
        protected void Page_Load(object sender, EventArgs e)
        {
            uid = UserHelper.GetUserId;
            int pageId;
            // Anything that is not an int, such as "12abc", becomes "0".
            id = int.TryParse(Request.QueryString["id"], out pageId) ? pageId.ToString() : "0";
             if (Request.QueryString["t"] == "quote")
            {
                isbom = false;
            }
            if (!Page.IsPostBack)
            {
                string sql = "";
                if (isbom)
                {
                    // Each role query produces its own table: the first feeds audit1, the second
                    // audit2. isnull keeps users without a department, shown as "-name". The group
                    // by collapses duplicate join rows for a user.
                    sql += @"           
select isnull(department,'')+'-'+displayname as displayname ,users_users.uid from users_users inner join users_usersinroles
on users_users.uid=users_usersinroles.uid
where (rolename='bom1'  ) group by displayname ,department  ,users_users.uid           
            ";
                    sql += @"           
select isnull(department,'')+'-'+displayname as displayname ,users_users.uid from users_users inner join users_usersinroles
on users_users.uid=users_usersinroles.uid
where (rolename='bom2'  ) group by displayname ,department  ,users_users.uid           
            ";
                }
                else
                {

                    sql += @"           
select isnull(department,'')+'-'+displayname as displayname ,users_users.uid from users_users inner join users_usersinroles
on users_users.uid=users_usersinroles.uid
where (rolename='quote1'  ) group by displayname ,department  ,users_users.uid           
            ";
                    sql += @"           
select isnull(department,'')+'-'+displayname as displayname ,users_users.uid from users_users inner join users_usersinroles
on users_users.uid=users_usersinroles.uid
where (rolename='quote2'  ) group by displayname ,department  ,users_users.uid           
            ";
                }
                DataSet ds = DBHelper.Instance.ExeDataSet(sql);
                ddl_audit1.DataSource = ds.Tables[0];
                ddl_audit1.DataTextField = "displayname";
                ddl_audit1.DataValueField = "uid";
                ddl_audit1.DataBind();
                ddl_audit2.DataSource = ds.Tables[1];
                ddl_audit2.DataTextField = "displayname";
                ddl_audit2.DataValueField = "uid";
                ddl_audit2.DataBind();
            }
        }

        protected void btn_submit_Click(object sender, EventArgs e)
        { 
            if (isbom)
            {
                // The draft flag is cleared before routing, whether or not an approver is chosen.
                DBHelper.Instance.ExeNonquery(@"update purchase_bom set isdraft=0  where id=" + id);
            }
            else{
                DBHelper.Instance.ExeNonquery(@"update purchase_quote set isdraft=0  where id=" + id);

            }

            Session["c"] = null;


            string waituid="0" ;
            string waitname="";
            // s is "uid$name" from audit1, otherwise from audit2, otherwise "". An empty s becomes
            // "0$ ", so the no-approver case is handled by the single check below.
            string s = GetNextUserInfo();
            if (s == "")
            {
                s = "0$ ";
            }
            if (s == "0$ ")
            {
                if (isbom)
                {
                    // With no approver, the record is approved immediately and the waiting fields
                    // are cleared. Response.Redirect ends the response, so nothing after it runs.
                    DBHelper.Instance.ExeNonquery("update purchase_bom set auditstatus=1,waituid=0,waitname='' where id=" + id);
                    Response.Redirect("bom_list.aspx");
                }
                else
                {
                    DBHelper.Instance.ExeNonquery("update purchase_quote set auditstatus=1,waituid=0,waitname='' where id=" + id);
                    Response.Redirect("quote_list.aspx");
                }
            }
            else
            {
                // The split is on '$'. A name containing '$' is cut there; for example, "7$Ann$B"
                // gives the waitname "Ann".
                waituid = s.Split('$')[0];
                waitname = s.Split('$')[1];
                string sql = "";
                if (isbom)
                {
                    sql = @" update purchase_bom set ";
                }
                else
                {
                    sql = @" update purchase_quote set ";
                }
                // A value of "0" or no selection marks the stage as passed; otherwise the
                // approver's uid and name are stored and the status is left untouched. Every
                // branch ends in ", " so the SET list can continue.
                if (ddl_audit1.SelectedItem != null)
                {
                    if (ddl_audit1.SelectedItem.Value == "0")
                    {
                        sql += @" audit1status=1, ";
                    }
                    else
                    {
                        sql += @" audit1uid=" + ddl_audit1.SelectedItem.Value + ", " +
                      "audit1name='" + DisplayName(ddl_audit1).Replace("'", "''") + "', ";
                    }

                }
                else
                {
                    sql += @" audit1status=1, ";
                }
                if (ddl_audit2.SelectedItem != null)
                {
                    if (ddl_audit2.SelectedItem.Value == "0")
                    {
                        sql += @" audit2status=1, ";
                    }
                    else
                    {
                        sql += @" audit2uid=" + ddl_audit2.SelectedItem.Value + ", " +
                     "audit2name='" + DisplayName(ddl_audit2).Replace("'", "''") + "', ";
                    }

                }
                else
                {
                    sql += @" audit2status=1, ";
                }
                // For example, with audit1 as uid 7 "Ann", no audit2 and id 12, the statement is
                // "update purchase_bom set audit1uid=7, audit1name='Ann', audit2status=1,
                // waituid=7, waitname='Ann' where id=12".
                sql += @" waituid=" + waituid + ", waitname='" + waitname.Replace("'", "''") + "' where id=" + id;
                DBHelper.Instance.ExeNonquery(sql);

                //发送通知
                if (Helper.IsSendmail)
                {
                    if (isbom)
                    {
                        // Reads back the waiting uid just stored and looks up that user's email. A
                        // value without "@", including null or empty, skips sending.
                        sql = @"declare @waituid int
select @waituid= waituid from purchase_bom where id=" + id + @" ;  
select email from users_users where uid=@waituid";
                        string email = DBHelper.Instance.ExeScalar(sql)?.ToString() ?? "";

                        if (email.Contains("@"))
                        {
                            string subject = "BOM请求审批通知:您有一个ID为" + id + "的申请等待审批";
                            string body = MailHelper.GetMailContentBom(int.Parse(id));

                            Helper.Sendmail(email, subject, body);
                        }

                    }
                    else
                    {

                        sql = @"declare @waituid int
select @waituid= waituid from purchase_quote where id=" + id + @" ;  
select email from users_users where uid=@waituid";
                        string email = DBHelper.Instance.ExeScalar(sql)?.ToString() ?? "";

                        if (email.Contains("@"))
                        {
                            string subject = "Quote请求审批通知:您有一个ID为" + id + "的Quote等待审批";
                            string body = MailHelper.GetMailContentQuote(int.Parse(id));

                            Helper.Sendmail(email, subject, body);
                        }
                    }
                }
                // Redirects to the list that matches the record type.
                if (isbom)
                {
                    Response.Redirect("bom_list.aspx");
                }
                else
                {

                    Response.Redirect("quote_list.aspx");
                }
            }
        }
        public string GetNextUserInfo()
        {
            // Audit1 is checked first, so stage 2 becomes the waiting user only when stage 1 is
            // skipped.
            string s = GetDdl(ddl_audit1);
            if (s == "")
            {
                s = GetDdl(ddl_audit2);
            }
            return s;
        }
        public string GetDdl(DropDownList ddl)
        {
            // A value of "0", or no selection, means no approver, and the method returns "".
            if (ddl.SelectedItem != null)
            {
                if (ddl.SelectedItem.Value != "0")
                {
                    return ddl.SelectedItem.Value + "$" + DisplayName(ddl);

                }
            }
            return "";
        }

        /// <summary>The chosen approver's own name: the item's text also holds the department, which may contain '-'.</summary>
        string DisplayName(DropDownList ddl)
        {
            // The selected value must parse as an int and match a user row; otherwise this throws.
            return UsersHelper.GetUserInfoById(int.Parse(ddl.SelectedItem.Value)).Rows[0]["displayname"].ToString();
        }
    }
}
