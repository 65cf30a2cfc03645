/*
 * Lists BOM records with filter boxes, a status drop-down and paging, and deletes BOMs when the
 * request carries t=del. Bind rebuilds the SELECT from the filters each time and binds the
 * ListView directly, so every handler that changes the page or the filters calls SetPageProperties
 * and then Bind. GetStat and GetDetailPer turn the draft and audit flags into layui progress-bar
 * HTML for the markup.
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

namespace Quote.Quote
{
    public partial class Bom_List : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request["t"] == "del")
            {
                // Each comma-separated piece of ids is trimmed and kept only if it parses as an
                // int, so "3, x,7" becomes "3,7". If nothing survives, "0" keeps the IN list
                // well-formed. One batch removes both the BOM rows and their item rows, and this
                // request does no binding.
                string ids = string.Join(",", (Request["ids"] ?? "").Split(',').Select(x => x.Trim()).Where(x => { int n; return int.TryParse(x, out n); }));
                if (ids == "")
                {
                    ids = "0";
                }
                DBHelper.Instance.ExeNonquery(@"delete from purchase_bom where id in (" + ids + "); delete from purchase_bom_items where bomid in (" + ids + ") ");
            }
            else
            {
                if (!Page.IsPostBack)
                {
                    // Only the initial GET binds here; later postbacks rely on the event handlers
                    // below to call Bind.
                    Bind();
                }
                if (Page.IsPostBack)
                {
                    // reProc() is registered to run on the client after every postback.
                    ScriptManager.RegisterStartupScript(this.Page, typeof(Page), "re_render", "reProc(); ", true);
                }
            }
        }


        public void Bind()
        {
            string sql = @" select
id, 
productcode, 
productname,
designdate,
isdraft,
customername, 
customercode,
revision,
designname,
convert(char(10), designdate,120) designdate
,
auditstatus, 
audit1name,
audit2name,
audit1status, 
audit2status, 
appname,
spec 
from purchase_bom  where 1=1 ";

            if (txt_id.Text != "")
            {
                int n;
                // A non-numeric id adds "1=0", which returns an empty list instead of ignoring the
                // box.
                sql += int.TryParse(txt_id.Text, out n) ? " and id=" + n : " and 1=0";
            }
            if (txt_productcode.Text != "")
            {
                // FormatSql writes back into the textbox, so after a search the user sees the
                // stripped text. For example, "Select A=B" becomes " ab". Quotes are then doubled
                // for the LIKE literal.
                txt_productcode.Text = FormatSql(txt_productcode.Text);
                sql += " and productcode like '%" + txt_productcode.Text.Replace("'", "''") + "%' ";
            }
            if (txt_productname.Text != "")
            {
                txt_productname.Text = FormatSql(txt_productname.Text);
                sql += " and productname like '%" + txt_productname.Text.Replace("'", "''") + "%' ";
            }
            if (txt_customername.Text != "")
            {
                txt_customername.Text = FormatSql(txt_customername.Text);
                sql += " and customername like '%" + txt_customername.Text.Replace("'", "''") + "%' ";
            }
            if (txt_designname.Text != "")
            {
                txt_designname.Text = FormatSql(txt_designname.Text);
                sql += " and designname like '%" + txt_designname.Text.Replace("'", "''") + "%' ";
            }
            // An empty value means any status. "-9" selects drafts by isdraft, and any other value
            // is compared to auditstatus.
            if (ddl_status.SelectedItem.Value != "")
            {
                if (ddl_status.SelectedItem.Value == "-9")
                {
                    sql += " and isdraft=1 ";
                }
                else
                {
                    sql += " and auditstatus=" + ddl_status.SelectedItem.Value;
                }
            }
            sql += " order by id desc ";
            lv_lists.DataSource = DBHelper.Instance.ExeDataSet(sql);
            lv_lists.DataBind();

        }
        /// <summary>
        /// Lower-casing first means the removals catch every casing; for example, "FROM" is lowered
        /// and then removed.
        /// </summary>
        public string FormatSql(string s)
        {
            return s.ToLower().Replace("=", "").Replace("from", "").Replace("select", "").Replace("delete", "").Replace("*", "").Replace("delete", "");

        }
        /// <summary>
        /// Draft status takes priority over audit status. An auditstatus of 1 gives a full blue
        /// bar, -1 gives a full red bar, and anything else falls through to GetDetailPer. The
        /// arguments must not be null; DBNull turns into "".
        /// </summary>
        public string GetStat(object _isdraft, object _auditstatus, object _audit1status, object _audit2status)
        {
            var isdraft = _isdraft.ToString();

            var auditstatus = _auditstatus.ToString();

            var audit1status = _audit1status.ToString();
            var audit2status = _audit2status.ToString();
            if (isdraft == "1")
            {
                return " <div class='layui-progress' title='草稿'><div class='layui-progress-bar' lay-percent='0%'></div>  </div> ";
            }
            else if (auditstatus == "1")
            {
                return "   <div class='layui-progress' title='审批通过'><div class='layui-progress-bar layui-bg-blue' lay-percent='100%'></div>  </div> ";
            }
            else if (auditstatus == "-1")
            {
                return "   <div class='layui-progress' title='审批拒绝'><div class='layui-progress-bar layui-bg-red' lay-percent='100%'></div>  </div> ";

            }
            return GetDetailPer(audit1status, audit2status);
        }
        /// <summary>
        /// The percentage comes from the two stage flags: both 0 gives 30%, only stage 2 done gives
        /// 50%, only stage 1 done gives 60%, and both done gives 100%. Any other combination, such
        /// as a -1, gives an empty string.
        /// </summary>
        public string GetDetailPer(string audit1status, string audit2status)
        {
            if (audit1status == "0" && audit2status == "0")
            {
                return "   <div class='layui-progress' title='审批进行中'><div class='layui-progress-bar layui-bg-blue' lay-percent='30%'></div>  </div> ";
            }
            if (audit1status == "1" && audit2status == "1")
            {
                return "   <div class='layui-progress' title='审批通过'><div class='layui-progress-bar layui-bg-blue' lay-percent='100%'></div>  </div> ";

            }
            if (audit1status == "0" && audit2status == "1")
            {
                return "   <div class='layui-progress' title='审批进行中'><div class='layui-progress-bar layui-bg-blue' lay-percent='50%'></div>  </div> ";
            }
            if (audit1status == "1" && audit2status == "0")
            {
                return "   <div class='layui-progress' title='审批进行中'><div class='layui-progress-bar layui-bg-blue' lay-percent='60%'></div>  </div> ";
            }
            return "";
        }

        protected void ddl_status_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A status change returns to the first page; databind is false because Bind binds on
            // its own.
            DataPager1.SetPageProperties(0, DataPager1.PageSize, false);
            Bind();
        }

        protected void lb_search_Click(object sender, EventArgs e)
        {
            DataPager1.SetPageProperties(0, DataPager1.PageSize, false);
            Bind();
        }

        protected void lv_lists_PagePropertiesChanging(object sender, PagePropertiesChangingEventArgs e)
        {

            // Keeps the requested page window, then Bind supplies the full result for the pager to
            // slice.
            DataPager1.SetPageProperties(e.StartRowIndex, e.MaximumRows, false);
            Bind();
        }

        protected void lv_lists_ItemCommand(object sender, ListViewCommandEventArgs e)
        {
            // A "delete" command only triggers a rebind; no rows are deleted here.
            if (e.CommandName == "delete")
            {
                Bind();
            }
        }
    }
}
