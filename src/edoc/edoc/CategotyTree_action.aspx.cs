/*
 * Adds, renames, deletes and moves one category in a typed category tree, opened as a dialog over
 * a parent page. Page_Load reads treeid and action, shows the panels for that action, and on first
 * load fills the role checkboxes and the category names. Each button handler writes its change,
 * clears the cached "treecat" tree from the application cache and the session, and registers a
 * script that makes the parent page reload its tree and close the dialog. Roles are stored in
 * category.roles as a list in which each name is followed by a semicolon.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace edoc.edoc
{
    public partial class CategoryTree_Action : System.Web.UI.Page
    {
        /// <summary>
        /// The category being acted on; 0 stands for the root, whether the query value is absent or
        /// is 0.
        /// </summary>
        private int treeid = 0;
        private string action = "";
        public string types = "";



        protected void Page_Load(object sender, EventArgs e)
        {
            types = Request["types"] ?? "";
            // Type values longer than 10 characters are cut to their first 9.
            if (types.Length > 10) types = types.Substring(0, 9);
            Session["treecat"] = null;

            action = Request.QueryString["action"];



            if (string.IsNullOrEmpty(Request.QueryString["treeid"]))
            {
                treeid = 0;
            }
            else
            {
                // int.Parse throws on a treeid that is present but not a number.
                treeid = int.Parse(Request.QueryString["treeid"]);
            }
            // A missing or empty action is treated as add.
            if (action == "add" || action == "" || action == null)
            {
                pnl_new.Visible = true;
                ph_role.Visible = true;
                pnl_info.Visible = true;

                if (!Page.IsPostBack)
                {



                    DataTable dt = UsersHelper.GetAllRoles();
                    // For a new category the "All Roles" box starts checked. The checkboxes share
                    // the name _roles, so the checked values come back as one comma-separated
                    // field.
                    lbl_roles.Text = "<input type=checkbox name=_roles title='All Roles' value='All Roles' lay-skin=primary checked> ";

                    foreach (DataRow dr in dt.Rows)
                    {

                        // The roles upload, audit and powerusers are never offered, in any letter
                        // case.
                        if (dr["rolename"].ToString().ToLower() != "upload" && dr["rolename"].ToString().ToLower() != "audit" && dr["rolename"].ToString().ToLower() != "powerusers")
                        {
                            lbl_roles.Text += "<input type=checkbox name=_roles  value='" + dr["rolename"] + "' title='" + dr["rolename"] + "' lay-skin=primary  > ";
                        }


                    }





                }
            }
            if (action == "edit")
            {
                pnl_edit.Visible = true;
                ph_role.Visible = true;
                pnl_info.Visible = true;


            }
            if (action == "del")
            {
                pnl_del.Visible = true;
            }
            if (action == "move")
            {
                pnl_move.Visible = true;

                if (!Page.IsPostBack)
                {

                    DataTable dt = PageTreeHelper.GetPageTreeDataTable(types);
                    PageTreeHelper.CreateLevelDropDown(ddl_parentname, dt);
                    try
                    {
                        // FindByValue returns null when the id is not in the list; the empty catch
                        // drops the resulting exception and leaves the default selection.
                        ddl_parentname.Items.FindByValue(treeid.ToString()).Selected = true;
                    }
                    catch { }

                }

            }

            if (!Page.IsPostBack)
            {
                if (treeid == 0)
                {
                    // At the root there is no row to read, so the parent label shows a fixed
                    // root-directory text.
                    lbl_parent.Text = "根目录";
                }
                else
                {
                    // Row 0 is read without a count check, so an unknown treeid throws here.
                    DataSet ds = DBHelper.Instance.ExeDataSet(" select  * from category where id=" + treeid);
                    // The same name fills the labels of every panel and the rename box, whichever
                    // panel is shown.
                    lbl_foldername.Text = lbl_parent.Text = lbl_foldername2.Text = lbl_foldername3.Text = txt_newfoldername2.Text = ds.Tables[0].Rows[0]["catname"].ToString();

                    if (action == "edit")
                    {

                        txt_catcode.Text = ds.Tables[0].Rows[0]["catcode"].ToString();
                        // A leading ";" makes every stored role, including the first, appear
                        // wrapped in semicolons; e.g. stored "Admin;Sales;" becomes
                        // ";admin;sales;", which contains ";sales;" but not ";sale;".
                        string roles = ";" + ds.Tables[0].Rows[0]["roles"].ToString().ToLower().Trim();
                        DataTable dt = UsersHelper.GetAllRoles();
                        if (roles.Contains(";all roles;"))
                        {
                            lbl_roles.Text = "<input type=checkbox name=_roles title='All Roles' value='All Roles' lay-skin=primary  checked> ";
                        }
                        else
                        {
                            lbl_roles.Text = "<input type=checkbox name=_roles title='All Roles' value='All Roles' lay-skin=primary > ";

                        }
                        foreach (DataRow dr in dt.Rows)
                        {
                            string rolename = dr["rolename"].ToString().ToLower();
                            if (rolename != "upload" && rolename != "audit" && rolename != "powerusers")
                            {
                                if (roles.Contains(";" + rolename + ";"))
                                {
                                    lbl_roles.Text += "<input type=checkbox name=_roles  value='" + dr["rolename"] + "' title='" + dr["rolename"] + "' lay-skin=primary  checked > ";

                                }
                                else
                                {
                                    lbl_roles.Text += "<input type=checkbox name=_roles  value='" + dr["rolename"] + "' title='" + dr["rolename"] + "' lay-skin=primary    > ";

                                }
                            }


                        }


                    }

                }
            }



        }




        protected void btn_new_Click(object sender, EventArgs e)
        {
            // The value returned by AddTree is used as the new category's id in the update below.
            object newId = PageTreeHelper.AddTree(treeid, txt_foldername.Text, types);

            string roles = Request["_roles"];
            if (roles == null)
            {
                roles = "";
            }
            else
            {
                // The posted comma-separated values are turned into the stored form; e.g. "All
                // Roles,Sales" becomes "All Roles;Sales;". When no box is checked, roles is stored
                // empty.
                roles = roles.Replace(",", ";") + ";";

            }
            string catcode = txt_catcode.Text;
            // An empty category code defaults to the new category's id.
            if (catcode == "") catcode = newId.ToString();

            DBHelper.Instance.ExeNonquery("update category set  catcode='" + catcode.Replace("'", "''") + "',  roles='" + roles.Replace("'", "''") + "' where id=" + newId);
            Cache.Remove("treecat");
            Session["treecat"] = null;
            // The script asks the parent page to reload its tree at the parent node and closes all
            // open layer dialogs.
            Page.RegisterClientScriptBlock("close", "<script>parent.GetTree(" + treeid + ");parent.layer.closeAll(); </script>");

        }
        protected void btn_edit_Click(object sender, EventArgs e)
        {

            // Renaming uses the same role and code rules as adding, except that an empty code
            // defaults to this category's own id.
            PageTreeHelper.UpdateTreeName(txt_newfoldername2.Text, treeid, types);
            string roles = Request["_roles"];
            if (roles == null)
            {
                roles = "";
            }
            else
            {
                roles = roles.Replace(",", ";") + ";";

            }
            string catcode = txt_catcode.Text;
            if (catcode == "") catcode = treeid.ToString();
            DBHelper.Instance.ExeNonquery("update category set catcode='" + catcode.Replace("'", "''") + "', roles='" + roles.Replace("'", "''") + "' where id=" + treeid);
            Cache.Remove("treecat");
            Session["treecat"] = null;
            Page.RegisterClientScriptBlock("close", "<script>parent.GetTree(" + treeid + ");parent.layer.closeAll(); </script>");
        }

        protected void btn_del_Click(object sender, EventArgs e)
        {
            PageTreeHelper.DelTree(treeid, types);
            Cache.Remove("treecat");
            Session["treecat"] = null;
            // The parent tree is reloaded with -1 instead of the deleted id.
            Page.RegisterClientScriptBlock("close", "<script>parent.GetTree(-1);parent.layer.closeAll(); </script>");

        }

        protected void btn_move_Click(object sender, EventArgs e)
        {
            // With nothing selected the target is taken as "0", the root.
            string parent_id = ddl_parentname.SelectedItem == null ? "0" : ddl_parentname.SelectedItem.Value;

            if (treeid.ToString() == parent_id)
            {
                // Refuses, with a message saying a category cannot be moved into itself.
                Helper.Result(this, "无法将自己类移动到自己类中");
            }
            else
            {

                string strSql = "";
                // The subtree check runs only when neither the target nor the moved node is the
                // root.
                if (ddl_parentname.SelectedItem.Value != "0")
                {
                    if (treeid != 0)
                    {
                        //将移动节点


                        string node_path = DBHelper.Instance.ExeScalar(" select path from  category where id=" + treeid)?.ToString() ?? "";
                        //将要移动的父节点

                        var target_path = DBHelper.Instance.ExeScalar("select path from category where id=" + ddl_parentname.SelectedItem.Value)?.ToString() ?? "";


                        // A node whose path is empty, including a node with no row, is refused as
                        // the root category.
                        if (node_path == "")
                        {
                            Helper.Result(this, "无法移动根分类");
                            return;
                        }

                        //被移动的路径. 开始是否在. 将要移动的节点里   如   path是. 4.   将要移动的路径 4.1.  38.  . 1.1为错误的移动

                        if (target_path.StartsWith(node_path))
                        {
                            // The trailing dot in each path keeps the prefix test exact: ".4." is
                            // a prefix of ".4.1." but not of ".41.".
                            Helper.Result(this, "无法将类别移到自己子类中");
                            return;
                        }


                    }
                }



                string path = "";
                string fullcatname = "";
                string catname = "";

                // The node's old path and full name are read before any update, because the
                // subtree rewrite below matches on them.
                DataSet ds = DBHelper.Instance.ExeDataSet("select path,fullcatname,catname from category where id=" + treeid);
                if (ds.Tables[0].Rows.Count > 0)
                {

                    path = ds.Tables[0].Rows[0]["path"].ToString();
                    fullcatname = ds.Tables[0].Rows[0]["fullcatname"].ToString();
                    catname = ds.Tables[0].Rows[0]["catname"].ToString();
                    string parent_path = "";
                    string parent_name = "";
                    if (ddl_parentname.SelectedItem.Value != "0")
                    {
                        DataSet ds2 = DBHelper.Instance.ExeDataSet("select path,fullcatname from category where id=" + ddl_parentname.SelectedItem.Value);
                        parent_path = ds2.Tables[0].Rows[0]["path"].ToString();
                        parent_name = ds2.Tables[0].Rows[0]["fullcatname"].ToString();
                    }
                    else
                    {

                        // Moving to the root uses parent path "." and an empty name, so the node
                        // gets path ".<id>." and a full name of "/" followed by its own name.
                        parent_path = ".";
                        parent_name = "";
                    }

                    // The parent link is changed first; the paths and full names of the node and
                    // its subtree are rewritten after it.
                    strSql = " update category set  pid=" + parent_id + "  where id=" + treeid;


                    DBHelper.Instance.ExeScalar(strSql);

                    // E.g. moving id 7 with path ".4.7." and full name "/A/B" under a parent with
                    // path ".2." and full name "/C" gives new path ".2.7." and new name "/C/B".
                    string new_path = parent_path + treeid + ".";
                    string new_name = parent_name + "/" + catname;


                    // Every category of this type whose path starts with the old path, meaning the
                    // node and its descendants, has the old path replaced by the new one. The
                    // first fullcatname.Length characters of its full name are replaced by the new
                    // name; e.g. a child "/A/B/D" becomes "/C/B" + "/D".
                    strSql = " update category set   path=replace(path,'" + path.Replace("'", "''") + "','" + new_path.Replace("'", "''") + "') , fullcatname='" + new_name.Replace("'", "''") + "'+substring(fullcatname," + (fullcatname.Length + 1) + ",1000)  where types='" + types.Replace("'", "''") + "' and path like '" + path.Replace("'", "''") + "%' ";
                    DBHelper.Instance.ExeNonquery(strSql);

                    // The node's own path is then written outright as the new path.
                    strSql = " update category set path='" + new_path.Replace("'", "''") + "' where id=" + treeid;
                    DBHelper.Instance.ExeNonquery(strSql);


                    Cache.Remove("treecat");
                    Session["treecat"] = null;
                    Page.RegisterClientScriptBlock("close", "<script>parent.GetTree(" + treeid + ");parent.layer.closeAll(); </script>");
                }
                else
                {
                    // No row exists for treeid, so a message saying the category cannot be moved
                    // is shown.
                    Helper.Result(this, "无法移动此类");
                }

            }


        }
    }
}
