/*
 * Writes the category tree of one type as nested JSON nodes, each with href, link and text, plus
 * nodes when it has children. Page_Load reads the type and showkey and loads the categories
 * together with a synthetic root row. It appends roles or catcode to the names on request and
 * hands the table to GetTreeJsonByTable. That method recurses down from parent 0, sharing the
 * treeResult and treesb builders between calls, so each page instance builds one tree.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Newtonsoft.Json;

namespace video.admin
{
    public partial class Category_Data : System.Web.UI.Page
    {
        /// <summary>
        /// treeResult collects the finished JSON text. treesb holds the piece under construction at
        /// the current level and is flushed into treeResult before each recursive call and after
        /// each node.
        /// </summary>
        StringBuilder treeResult = new StringBuilder();
        StringBuilder treesb = new StringBuilder();
        public int initcatId = -1;
        public string showkey = "";
   
    public string types = "";
        protected void Page_Load(object sender, EventArgs e)
        {
      
            types = Request["types"] ?? "";
            // Types longer than 20 characters are cut to their first 19.
            if (types.Length>20) types = types.Substring(0, 19);

            if (!string.IsNullOrEmpty(Request["initcatid"]))
            {
                initcatId = int.Parse(Request["initcatid"]);
            }
            if (!string.IsNullOrEmpty(Request["showkey"]))
            {
                showkey = (Request["showkey"]);
            }

            // The union adds a root row with id -1, pid 0 and orderid -99999, so it sorts first
            // and appears at the top level. Rows whose pid is -1 nest under it. Only rows of the
            // requested type that are not deleted are included.
            var sql = @" select * from (
select 
-1  as id, 
'@@@@' as catname , 
0 as pid, 
-99999 as orderid ,
0 as isdeleted,
'.0.' as path,
'All Roles' as roles, 
'0' as catcode

union

select  
id, 
catname,
pid,
orderid,
isdeleted,
path,
roles, 
catcode  
from category 
where isdeleted=0  and types='$$$$'   
) A 
order by orderid asc   ".Replace("@@@@", "根目录").Replace("$$$$", types.Replace("'", "''"));

            var ds = DBHelper.Instance.ExeDataSet(sql);

            // showkey appends bracketed extra text to each name. For example, catcode turns name A
            // with code 01 into A【01】, and all adds both code and roles. Any other value leaves
            // the names unchanged.
            switch (showkey)
            {

                case "roles":
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        row["catname"] = row["catname"].ToString() + "【" + row["roles"]?.ToString() + "】";
                    }
                    break;

                case "catcode":
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        row["catname"] = row["catname"].ToString() + "【" + row["catcode"]?.ToString() + "】";
                    }
                    break;

                case "all":
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        row["catname"] = row["catname"].ToString() + "【" + row["catcode"]?.ToString() +" "+ row["roles"]?.ToString() + "】";
                    }
                    break;



            }

            // The parent value "0" is quoted in the filter, and DataTable.Select converts it to
            // the pid column's type.
            var result = GetTreeJsonByTable(ds.Tables[0], "id", "catname", "pid", "0");  

          

            Response.Write(result);


        }


        /// <summary>
        /// 按父级关联列递归生成树节点 JSON
        /// </summary>
        public string GetTreeJsonByTable(DataTable table, string idCol, string txtCol, string rela, object pId)
        {
            // An empty table skips everything below and returns an empty string rather than [].
            string jsonResult = string.Empty;
            // Flushes the text the caller left in treesb, such as an open node and its "nodes":
            // key, so it lands in treeResult before this level's [.
            treeResult.Append(treesb.ToString());
            treesb.Clear();

            if (table.Rows.Count > 0)
            {
                treesb.Append("[");
                // Selects the children of pId; for pId 0 the filter is pid='0'.
                string tmp = string.Format("{0}='{1}'", rela, pId);
                DataRow[] drs = table.Select(tmp);
                if (drs.Length > 0)
                {
                    foreach (DataRow dr in drs)
                    {
                        // JsonConvert.ToString quotes and escapes the name. href is # followed by
                        // the id, and link is always the string false.
                        string nodeJson =  "{\"href\":\"#"+ dr[idCol]?.ToString()+"\",\"link\":\"false\", \"text\":" + JsonConvert.ToString(dr[txtCol]?.ToString());
                        treesb.Append(nodeJson);

                        // Only a node with children gets a nodes key.
                        if (table.Select(string.Format("{0}='{1}'", rela, dr[idCol])).Length > 0)
                        {
                            treesb.Append(",\"nodes\":");
                            // The recursive call writes the whole child array into treeResult
                            // itself. For example, A(id 1, pid 0) with child B(id 2, pid 1) yields
                            // [{…"text":"A","nodes":[{…"text":"B"}]}].
                            GetTreeJsonByTable(table, idCol, txtCol, rela, dr[idCol]);
                            treeResult.Append(treesb.ToString());
                            treesb.Clear();
                        }
                        treeResult.Append(treesb.ToString());
                        treesb.Clear();
                        // Each node is closed with a trailing comma; the last comma is removed
                        // after the loop.
                        treesb.Append("},");
                    }
                    treesb = treesb.Remove(treesb.Length - 1, 1);
                }
                treesb.Append("]");
                treeResult.Append(treesb.ToString());
                // The result holds everything built so far at all levels. Only the outermost
                // call's return value is used.
                jsonResult = treeResult.ToString();
                treesb.Clear();
            }
            return jsonResult;
        }

    }

}
