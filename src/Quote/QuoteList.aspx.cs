/*
 * Lists quotes filtered by id, code, product, customer, seller and status, shows an approval
 * progress bar for each row, and answers bare delete requests. A t=del request deletes the listed
 * quotes together with their items. Other first loads, and every search, status change or page
 * change, go through Bind, which builds one SQL string from the filled-in boxes. GetStat and
 * GetDetailPer turn a row's four status columns into the HTML of its progress bar.
 */
using System;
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
        public partial class Quote_List : System.Web.UI.Page
        {
            protected void Page_Load(object sender, EventArgs e)
            {
                if (Request["t"] == "del")
                {
                    string ids = SafeIdList(Request["ids"]);
                    // Both tables are cleared in one batch with the same id list, so a quote's
                    // items are removed along with the quote.
                    if (ids != "") DBHelper.Instance.ExeNonquery(" delete from purchase_quote where id in (" + ids + "); delete from purchase_quote_items where quoteid in (" + ids + ") ");

                }
                else
                if (!Page.IsPostBack)
                {
                    Bind();

                }




            }

            /// <summary>
            /// Keeps only the entries that parse as whole numbers; e.g. "12, x,5" gives "12,5", and
            /// null input gives "".
            /// </summary>
            private static string SafeIdList(string ids)
            {
                System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
                foreach (string s in (ids ?? "").Split(','))
                {
                    int n;
                    if (int.TryParse(s.Trim(), out n)) list.Add(n.ToString());
                }
                return string.Join(",", list);
            }


            /// <summary>
            /// Each filled-in box adds one AND condition, so the filters combine. Text filters are
            /// passed through FormatSql and written back into their boxes, so after a search the
            /// user sees the stripped text.
            /// </summary>
            public void Bind()
            {
                string strSql = @"

select  id, quotecode, productname,quotename,bomid, productcode, customercode, customername, sellname, quotedate, revision, quantity, piece,
isdraft,auditstatus,audit1status,audit2status ,price 
from  purchase_quote 
  where 1=1 ";
                if (txt_id.Text != "")
                {
                    // An id box that holds anything but a whole number matches no quote.
                    int n;
                    strSql += int.TryParse(txt_id.Text, out n) ? " and id=" + n : " and 1=0";
                }


                if (txt_quotecode.Text != "")
                {
                    txt_quotecode.Text = FormatSql(txt_quotecode.Text);
                    strSql += " and quotecode like '%" + txt_quotecode.Text.Replace("'", "''") + "%' ";
                }
                if (txt_productname.Text != "")
                {
                    txt_productname.Text = FormatSql(txt_productname.Text);
                    strSql += " and productname like '%" + txt_productname.Text.Replace("'", "''") + "%' ";
                }

                if (txt_customername.Text != "")
                {
                    txt_customername.Text = FormatSql(txt_customername.Text);
                    strSql += " and customername like '%" + txt_customername.Text.Replace("'", "''") + "%' ";
                }
                if (txt_sellname.Text != "")
                {
                    txt_sellname.Text = FormatSql(txt_sellname.Text);
                    strSql += " and sellname like '%" + txt_sellname.Text.Replace("'", "''") + "%' ";
                }
                // The value "-9" selects drafts. Any other non-empty value is compared with
                // auditstatus exactly as the list supplies it, and an empty value applies no
                // status filter.
                if (ddl_status.SelectedItem.Value != "")
                {
                    if (ddl_status.SelectedItem.Value == "-9")
                    {
                        strSql += " and isdraft=1 ";
                    }
                    else
                    {
                        strSql += " and auditstatus=" + ddl_status.SelectedItem.Value;
                    }

                }
                strSql += " order by id desc ";
                lv_lists.DataSource = DBHelper.Instance.ExeDataSet(strSql);
                lv_lists.DataBind();

            }


            /// <summary>
            /// Lowercases the text and removes every "=", "*", "from", "select" and "delete",
            /// including inside words; e.g. "Selection" becomes "ion".
            /// </summary>
            public string FormatSql(string s)
            {
                return s.ToLower().Replace("=", "").Replace("from", "").Replace("select", "").Replace("delete", "").Replace("*", "").Replace("delete", "");
            }

            /// <summary>
            /// A draft takes precedence over everything else. Otherwise an overall status of 1
            /// gives a full blue bar (approved) and -1 a full red bar (rejected), and any other
            /// value falls back to the two step statuses. The values are compared as strings, so a
            /// DBNull column becomes "" and matches none of the cases.
            /// </summary>
            public string GetStat(object _isdraft, object _auditstatus, object _audit1status, object _audit2status)
            {
                string isdraft = _isdraft.ToString();
                string auditstatus = _auditstatus.ToString();
                string audit1status = _audit1status.ToString();
                string audit2status = _audit2status.ToString();


                if (isdraft == "1")
                {
                    // A draft shows an empty bar with a tooltip meaning draft.
                    return "   <div class='layui-progress' title='草稿'><div class='layui-progress-bar' lay-percent='0%'></div>  </div> ";
                }
                else
                if (auditstatus == "1")
                {
                    return "   <div class='layui-progress' title='审批通过'><div class='layui-progress-bar layui-bg-blue' lay-percent='100%'></div>  </div> ";
                }
                else if (auditstatus == "-1")
                {
                    return "   <div class='layui-progress' title='审批拒绝'><div class='layui-progress-bar layui-bg-red' lay-percent='100%'></div>  </div> ";
                }
                else
                    return GetDetailPer(audit1status, audit2status);


            }

            /// <summary>
            /// Maps the pair of step statuses to progress: neither done gives 30%, both done 100%,
            /// only the second 50%, and only the first 60%. Any other pair, such as one containing
            /// -1, returns an empty string, so no bar is drawn.
            /// </summary>
            public string GetDetailPer(string audit1status, string audit2status)
            {
                if (audit1status == "0" && audit2status == "0")
                {
                    return "   <div class='layui-progress' title='审批进行中'><div class='layui-progress-bar layui-bg-blue' lay-percent='30%'></div>  </div> ";
                }
                else if (audit1status == "1" && audit2status == "1")
                {
                    return "   <div class='layui-progress' title='审批通过'><div class='layui-progress-bar layui-bg-blue' lay-percent='100%'></div>  </div> ";
                }
                else if (audit1status == "0" && audit2status == "1")
                {
                    return "   <div class='layui-progress' title='审批进行中'><div class='layui-progress-bar layui-bg-blue' lay-percent='50%'></div>  </div> ";
                }
                else if (audit1status == "1" && audit2status == "0")
                {
                    return "   <div class='layui-progress' title='审批进行中'><div class='layui-progress-bar layui-bg-blue' lay-percent='60%'></div>  </div> ";
                }
                return "";

            }

            protected void ddl_status_SelectedIndexChanged(object sender, EventArgs e)
            {
                // A status change restarts at the first page before rebinding, like a search.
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
                DataPager1.SetPageProperties(e.StartRowIndex, e.MaximumRows, false);
                Bind();
            }

            /// <summary>
            /// This handler deletes no row itself; for a "delete" command it only rebinds the list.
            /// </summary>
            protected void lv_lists_ItemCommand(object sender, ListViewCommandEventArgs e)
            {
                if (e.CommandName == "delete")
                {
                    Bind();
                }

            }
        }
    }
}
