/*
 * Drives the admin category pages through a signed-in Browser and checks the results twice: in the
 * returned HTML or JSON, and directly in the category table through the shared SiteFixture
 * queries. Act loads the action page for an action, node and types, and can then submit it. Add
 * builds on Act and reads back the new id. Row flattens one row so that a single string comparison
 * covers pid, path, full name, code and roles. Each test uses its own types value, so rows left by
 * other tests stay out of tree, order and count checks. The last two tests call CategoryHelper
 * directly against purchase_categories rows made by Cat.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using Newtonsoft.Json.Linq;
using Purchase.BLL;
using Xunit;

/// <summary>
/// Sharing the "site" collection gives every class in it the same SiteFixture, and xUnit runs the
/// tests of one collection one after another, so they never touch the shared database at the same
/// time.
/// </summary>
[Collection("site")]
public class CategoryTests
{
    readonly SiteFixture site;
    public CategoryTests(SiteFixture site)
    {
        this.site = site;
    }
    /// <summary>
    /// Prefix of the server-side field names posted to the admin forms; the "_roles" field is
    /// posted without it.
    /// </summary>
    const string B = "ctl00$body$";

    /// <summary>
    /// The Get loads the form that Post then submits. With a null button only the page is loaded
    /// and the same Browser is returned, so a caller can inspect the form itself, as the edit check
    /// does.
    /// </summary>
    Browser Act(Browser b, string action, int treeid, string types, Dictionary<string, string> set, string button)
    {
        b.Get("admin/CategotyTree_action.aspx?action=" + action + "&treeid=" + treeid + "&types=" + types);
        return button == null ? b : b.Post(set, B + button);
    }

    /// <summary>
    /// A successful add answers with a script that reloads node pid in the parent frame; asserting
    /// it catches a refused post before the id lookup. The id is taken as max(id) for that name and
    /// types, so a repeated name returns the newest row.
    /// </summary>
    int Add(Browser b, int pid, string name, string types, string code = "", string roles = null)
    {
        Act(b, "add", pid, types, new Dictionary<string, string> { { B + "txt_foldername", name }, { B + "txt_catcode", code }, { "_roles", roles } }, "btn_new");
        Assert.Contains("parent.GetTree(" + pid + ")", b.Html);
        return Convert.ToInt32(site.Scalar("select max(id) from category where types='" + types + "' and catname='" + name + "'"));
    }

    /// <summary>
    /// Example: a top-level "Metal" with id m, code M and roles "All Roles,bom1" reads
    /// "0|.m.|/Metal|M|All Roles;bom1;". The comma-separated roles come back with each one ended by
    /// a semicolon.
    /// </summary>
    string Row(int id) { return string.Join("|", site.Table("select pid,path,fullcatname,catcode,roles from category where id=" + id).Rows[0].ItemArray); }

    [Fact]
    public void J23_Tree_page_and_its_json_show_the_nested_tree()
    {
        Browser b = Browser.Admin(site);
        // D23 gets no code, and its name has a slash and a quote to test escaping in the JSON
        // text.
        int a = Add(b, 0, "A23", "t23", "CA"), c = Add(b, a, "C23", "t23", "CC"), d = Add(b, 0, "D23 1/2\"", "t23");
        Assert.Contains("value=\"t23\"", b.Get("admin/CategoryTree.aspx?t=t23").Html);
        Assert.Contains("function GetTree", b.Html);
        Assert.Contains("if (!treeid) $('#cur').text('根目录')", b.Html);

        // With showkey=catcode each node's text is "name【code】". A category added without a code
        // stores its id as the code, so D23's text shows its id. The list starts with an extra
        // "#-1" entry before the real top-level nodes, and a node with no children has no "nodes"
        // key at all.
        JArray tree = JArray.Parse(b.Get("admin/Category_Data.aspx?types=t23&showkey=catcode").Html);
        Assert.Equal(new[] { "#-1", "#" + a, "#" + d }, tree.Select(n => (string)n["href"]));
        Assert.Equal("A23【CA】", (string)tree[1]["text"]);
        Assert.Equal("C23【CC】", (string)tree[1]["nodes"][0]["text"]);
        Assert.Equal("D23 1/2\"【" + d + "】", (string)tree[2]["text"]);
        Assert.Null(tree[2]["nodes"]);

        // The zTree endpoint returns every node of the types as a flat list; each path runs from
        // the root, such as ".a.c." for C23.
        JArray flat = JArray.Parse(b.Get("admin/CategoryTree_zTreeData.aspx?types=t23").Html);
        Assert.Equal(3, flat.Count);
        Assert.Equal("." + a + "." + c + ".", (string)flat.First(n => (int)n["id"] == c)["path"]);
    }

    [Fact]
    public void J24_Category_add_edit_move_and_delete_keep_paths_and_full_names()
    {
        Browser b = Browser.Admin(site);
        // Three levels deep: Metal, then Bolts, then Screws M8. Bolts and Screws M8 show how path
        // and full name are built from their ancestors.
        int m = Add(b, 0, "Metal", "t24", "M", "All Roles,bom1"), bo = Add(b, m, "Bolts", "t24"), n = Add(b, bo, "Screws M8", "t24", "N");
        Assert.Equal("0|." + m + ".|/Metal|M|All Roles;bom1;", Row(m));
        Assert.Equal(m + "|." + m + "." + bo + ".|/Metal/Bolts|" + bo + "|", Row(bo));

        // Loading the edit page only, with no button, checks that the stored role bom1 is rendered
        // as a checked checkbox.
        Assert.Contains("value='bom1' title='bom1' lay-skin=primary  checked", Act(b, "edit", m, "t24", null, null).Html);
        Assert.Matches("class=\"layui-form\">角色 <span[^>]*><input type=checkbox", b.Html);
        // Renaming Bolts to Screws must rewrite the child's full name too, while the child keeps
        // its own code and empty roles.
        Act(b, "edit", bo, "t24", new Dictionary<string, string> { { B + "txt_newfoldername2", "Screws" }, { B + "txt_catcode", "S" }, { "_roles", "bom2" } }, "btn_edit");
        Assert.Equal(m + "|." + m + "." + bo + ".|/Metal/Screws|S|bom2;", Row(bo));
        Assert.Equal(bo + "|." + m + "." + bo + "." + n + ".|/Metal/Screws/Screws M8|N|", Row(n));

        int p = Add(b, 0, "Plastic", "t24");
        // A move rewrites pid, path and full name for the moved node and for every descendant. The
        // next two moves go to the root ("0") and back under Metal, so both the path prefix and
        // its depth change.
        Act(b, "move", bo, "t24", new Dictionary<string, string> { { B + "ddl_parentname", p.ToString() } }, "btn_move");
        Assert.Equal(p + "|." + p + "." + bo + ".|/Plastic/Screws|S|bom2;", Row(bo));
        Assert.Equal(bo + "|." + p + "." + bo + "." + n + ".|/Plastic/Screws/Screws M8|N|", Row(n));
        Act(b, "move", bo, "t24", new Dictionary<string, string> { { B + "ddl_parentname", "0" } }, "btn_move");
        Assert.Equal("0|." + bo + ".|/Screws|S|bom2;", Row(bo));
        Assert.Equal(bo + "|." + bo + "." + n + ".|/Screws/Screws M8|N|", Row(n));
        Act(b, "move", bo, "t24", new Dictionary<string, string> { { B + "ddl_parentname", m.ToString() } }, "btn_move");
        Assert.Equal(bo + "|." + m + "." + bo + "." + n + ".|/Metal/Screws/Screws M8|N|", Row(n));

        // Deleting Screws also removes its child, leaving only Metal and Plastic. The reply
        // reloads the whole tree with GetTree(-1).
        Act(b, "del", bo, "t24", null, "btn_del");
        Assert.Contains("parent.GetTree(-1)", b.Html);
        Assert.Equal(2, site.Scalar("select count(*) from category where types='t24'"));
    }

    [Fact]
    public void J24_Moving_a_category_into_itself_or_a_descendant_is_refused()
    {
        Browser b = Browser.Admin(site);
        int a = Add(b, 0, "Top", "t24r"), c = Add(b, a, "Child", "t24r"), g = Add(b, c, "Grand", "t24r");
        // Two targets are refused: the node itself, and its grandchild. Each is answered with a
        // message in the page, and the rows below prove that nothing was changed.
        Assert.Contains("无法将自己类移动到自己类中", Act(b, "move", a, "t24r", new Dictionary<string, string> { { B + "ddl_parentname", a.ToString() } }, "btn_move").Html);
        Assert.Contains("无法将类别移到自己子类中", Act(b, "move", a, "t24r", new Dictionary<string, string> { { B + "ddl_parentname", g.ToString() } }, "btn_move").Html);
        Assert.Equal("0|." + a + ".|/Top|" + a + "|", Row(a));
        Assert.Equal(c + "|." + a + "." + c + "." + g + ".|/Top/Child/Grand|" + g + "|", Row(g));
    }

    [Fact]
    public void J25_Order_page_lists_siblings_and_saves_their_order_within_its_types()
    {
        Browser b = Browser.Admin(site);
        // X25, Y25 and Z25 are siblings under O25, in creation order. Other25 has a different
        // types value and must never be listed or reordered with them.
        int top = Add(b, 0, "O25", "t25"), x = Add(b, top, "X25", "t25"), y = Add(b, top, "Y25", "t25"), z = Add(b, top, "Z25", "t25");
        int other = Add(b, 0, "Other25", "t25b");
        // Opening the order page for y lists y's siblings, including y, but not their parent.
        b.Get("admin/folder_op_order.aspx?treeid=" + y + "&types=t25");
        Assert.True(b.Html.IndexOf("X25") < b.Html.IndexOf("Y25") && b.Html.IndexOf("Y25") < b.Html.IndexOf("Z25"));
        Assert.DoesNotContain("O25", b.Html);
        Assert.DoesNotContain("Other25", b.Get("admin/folder_op_order.aspx?treeid=" + top + "&types=t25").Html);
        // The posted id list mixes valid sibling ids with a blank entry, a non-numeric entry and
        // the id of a node from another types. After the post, Z25, X25 and Y25 are in that order,
        // y's stored orderid is 3, and the other-types node is left untouched, its orderid still
        // equal to its own id.
        b.PostTo("folder_op_order.aspx?action=order&types=t25", new Dictionary<string, string> { { "uids", z + ",," + other + ",x," + x + "," + y } });
        Assert.Equal("Z25,X25,Y25", string.Join(",", site.Table("select catname from category where pid=" + top + " order by orderid").Rows.Cast<DataRow>().Select(r => r[0])));
        Assert.Equal(3, site.Scalar("select orderid from category where id=" + y));
        Assert.Equal(other, site.Scalar("select orderid from category where id=" + other));
    }

    [Fact]
    public void J26_Plain_admin_pages_render()
    {
        Browser b = Browser.Admin(site);
        Assert.Contains("关于", b.Get("admin/About_Intro.aspx").Html);
        Assert.Contains("_uploadFileToDisk.ashx", b.Get("admin/Upload.aspx").Html);
        // The orginFile query value is written into the img src with & escaped as &amp;.
        Assert.Contains("src=\"/uploads/a&amp;b.jpg\"", b.Get("admin/Upload2.aspx?orginFile=%2Fuploads%2Fa%26b.jpg").Html);
    }

    /// <summary>
    /// Inserts straight into purchase_categories with parameters and returns SCOPE_IDENTITY as the
    /// new id. Every row gets orderid 0 and depth 1; iscat 1 rows are the ones GetTopCategory and
    /// the bind helpers list.
    /// </summary>
    int Cat(string name, int parentid, int iscat)
    {
        return Convert.ToInt32(site.Scalar("insert into purchase_categories(catname,parentid,iscat,orderid,depth) values(@n,@p,@i,0,1); select SCOPE_IDENTITY()",
            new System.Data.SqlClient.SqlParameter("@n", name), new System.Data.SqlClient.SqlParameter("@p", parentid), new System.Data.SqlClient.SqlParameter("@i", iscat)));
    }

    [Fact]
    public void J59_CategoryHelper_lookups_and_binds()
    {
        // A padded key still finds its label, and an unknown key returns an empty string, not
        // null.
        Assert.Equal("SAP料号", CategoryHelper.GetValue(" Code "));
        Assert.Equal("", CategoryHelper.GetValue("nothing"));
        int top = Cat("H59顶", 0, 1), sub = Cat("H59子", top, 1);
        // The expected count is read from the database rather than fixed, since other tests also
        // add top-level rows to this shared table.
        int tops = Convert.ToInt32(site.Scalar("select count(*) from purchase_categories where iscat=1 and parentid=0"));
        Assert.True(tops > 1);
        Assert.Equal(tops, CategoryHelper.GetTopCategory().Count);
        Assert.Equal("H59子", CategoryHelper.GetSubCategory(top)[0]["catname"]);

        DropDownList d1 = new DropDownList(), d2 = new DropDownList(), d3 = new DropDownList();
        CategoryHelper.BindCat1(d1);
        // BindCat1 adds a leading item with an empty value before the top categories;
        // BindCategory1 adds no such item.
        Assert.Equal(tops + 1, d1.Items.Count);
        Assert.Equal("", d1.Items[0].Value);
        Assert.NotNull(d1.Items.FindByValue(top.ToString()));
        CategoryHelper.BindCategory1(d2);
        Assert.Equal(tops, d2.Items.Count);
        d2.SelectedValue = top.ToString();
        // BindProduct fills the second list with the children of the first list's selected value.
        // With a fresh list that has nothing selected, it leaves the second list empty, clearing
        // the items it held.
        CategoryHelper.BindProduct(d2, d3);
        Assert.Equal(sub.ToString(), Assert.Single(d3.Items.Cast<ListItem>()).Value);
        CategoryHelper.BindProduct(new DropDownList(), d3);
        Assert.Equal(0, d3.Items.Count);
    }

    [Fact]
    public void J59_CategoryHelper_inserts_counts_and_store_in_report()
    {
        int parent = Cat("H59父", 0, 0);
        // The third argument orders the children, since reading them back by orderid gives a, b,
        // c. The longest overload also stores code, spec, unit, price, storage place, minimum
        // stock, barcode and user names.
        CategoryHelper.InsertCategory("H59a", parent, 1, 2);
        CategoryHelper.InsertCategory("H59b", parent, 2, 2, "1;", "admin");
        CategoryHelper.InsertCategory("H59c", parent, 3, 2, "1;", "admin", "C59", "M8", "pcs", 1.5f, "A1", 5, "690");
        DataTable kids = CategoryHelper.GetProductByPId(parent).Tables[0];
        Assert.Equal("H59a,H59b,H59c", string.Join(",", kids.Rows.Cast<DataRow>().OrderBy(r => r["orderid"]).Select(r => r["catname"])));
        DataRow c = kids.Select("catname='H59c'")[0];
        // A price passed as 1.5f reads back as "1.5000" from the price column.
        Assert.Equal("C59|M8|pcs|1.5000|A1|5|690|admin", string.Join("|", new[] { "code", "spec", "piece", "price", "storein", "minstorenum", "barcode", "usernames" }.Select(k => c[k].ToString())));
        Assert.Equal("H59父", CategoryHelper.GetProductById(parent).Tables[0].Rows[0]["catname"]);
        Assert.Equal(3, Convert.ToInt32(CategoryHelper.GetProductCount().Tables[0].Select("parentid=" + parent)[0]["count"]));
        // After this row's types is set to 2, GetCategory(2) must include it, and GetCategory(0)
        // must return more rows than the types-2 filter.
        site.Scalar("update purchase_categories set types=2 where id=" + c["id"]);
        Assert.Contains(CategoryHelper.GetCategory(2).Tables[0].Rows.Cast<DataRow>(), r => r["catname"].ToString() == "H59c");
        Assert.True(CategoryHelper.GetCategory(0).Tables[0].Rows.Count > CategoryHelper.GetCategory(2).Tables[0].Rows.Count);

        // Two store-in lines for the same item, 1 × 10 and 2 × 10, must add up in the report to
        // number 3 and total price 30.
        site.Scalar("insert into purchase_storeindetails(catid,number,price,totalprice) values(" + c["id"] + ",1,10,10),(" + c["id"] + ",2,10,20)");
        DataRow rep = CategoryHelper.GetStoreInCategoryReport().Tables[0].Select("id=" + c["id"])[0];
        Assert.Equal(30m, Convert.ToDecimal(rep["totalprice"]));
        Assert.Equal(3m, Convert.ToDecimal(rep["number"]));
    }
}
