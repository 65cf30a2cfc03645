/*
 * Walks the quote module's pages as admin through Browser: home, materials and prices, suppliers,
 * customers, makers, parameters, currencies and tags. Each test checks both the rendered HTML and
 * the rows left in the database. Helpers build form posts with the body prefix, run SQL with
 * numbered parameters, return new identities, count list rows and pull a pager link's postback
 * target. Lists show 20 rows a page, so tests seed a few more than 20 and check the second page.
 * Seeded codes carry the test's own prefix because all tests share one database.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

[Collection("site")]
public class QuoteModuleTests
{
    readonly SiteFixture site;
    public QuoteModuleTests(SiteFixture site) { this.site = site; }

    /// <summary>
    /// Control-name prefix for fields inside the body placeholder.
    /// </summary>
    const string B = "ctl00$body$";

    /// <summary>
    /// Turns alternating key and value arguments into form fields. Every key gets the body prefix
    /// except hf_ids, which is posted without one. A repeated key keeps its last value, and an odd
    /// argument count throws on the missing value.
    /// </summary>
    static Dictionary<string, string> D(params string[] kv)
    {
        var d = new Dictionary<string, string>();
        for (int i = 0; i < kv.Length; i += 2) d[(kv[i] == "hf_ids" ? "" : B) + kv[i]] = kv[i + 1];
        return d;
    }

    int Id(string sql, params object[] ps)
    {
        return Convert.ToInt32(site.Scalar(sql, ps.Select((p, i) => new SqlParameter("@p" + i, p)).ToArray()));
    }

    /// <summary>
    /// Appends scope_identity, so the call returns the new row's id converted to int.
    /// </summary>
    int Insert(string sql, params object[] ps) { return Id(sql + "; select scope_identity()", ps); }

    /// <summary>
    /// Counts list rows by their chk class, so headers and pager links are not counted.
    /// </summary>
    static int Rows(string html) { return Regex.Matches(html, "class=\"chk\"").Count; }

    /// <summary>
    /// Returns the postback target of the pager link whose text is the given page number, in its
    /// &amp;#39; quoted form. Gives an empty string when there is no such page.
    /// </summary>
    static string Pager(string html, string page)
    {
        return Regex.Match(html, @"__doPostBack\(&#39;([^&]*DataPager1[^&]*)&#39;,&#39;&#39;\)"">" + page + "<").Groups[1].Value;
    }

    [Fact]
    public void J28_Home_shows_counts_latest_revisions_and_user()
    {
        // Two revisions of one product: home must list only the newer one.
        Insert("insert into purchase_bom(productcode,productname,revision) values('J28P','J28Old',1)");
        Insert("insert into purchase_bom(productcode,productname,revision) values('J28P','J28New',2)");
        Insert("insert into purchase_quote(quotecode,quotename,revision) values('J28Q','J28Quote',1)");
        string html = Browser.Admin(site).Get("quote/Home.aspx").Html;
        // The totals are read from the database when the test runs, so rows left by other tests do
        // not break the expected text.
        Assert.Contains("BOM " + site.Scalar("select count(*) from purchase_bom") + " | 报价 " + site.Scalar("select count(*) from purchase_quote")
            + " | 物料 " + site.Scalar("select count(*) from purchase_material") + " | 供应商 " + site.Scalar("select count(*) from purchase_supply"), html);
        Assert.Contains("J28New", html);
        Assert.DoesNotContain("J28Old", html);
        Assert.Contains("J28Quote", html);
        Assert.Contains("管理员(admin)", html);
        Assert.Contains("管理部", html);
    }

    [Fact]
    public void J29_Materials_searched_paged_and_deleted()
    {
        // 23 rows give 20 on page 1 and 3 on page 2.
        for (int i = 0; i < 23; i++) Insert("insert into purchase_material(code,name,price) values(@p0,'J29mat',1)", "J29-" + i);
        Browser b = Browser.Admin(site).Get("quote/MaterialList.aspx");
        b.Post(D("txt_key", "J29mat"), B + "lb_search");
        Assert.Equal(20, Rows(b.Html));
        b.Post(null, "__doPostBack:" + Pager(b.Html, "2"));
        Assert.Equal(3, Rows(b.Html));
        Assert.Contains("J29-0<", b.Html);
        string ids = Id("select id from purchase_material where code='J29-0'") + "," + Id("select id from purchase_material where code='J29-1'");
        // Deletion is a GET with comma-separated ids; removing two of the 23 leaves 21.
        b.Get("quote/MaterialList.aspx?t=del&ids=" + ids);
        Assert.Equal(21, Id("select count(*) from purchase_material where name='J29mat'"));
    }

    [Fact]
    public void J30_Material_price_added_made_default_and_deleted()
    {
        int mid = Insert("insert into purchase_material(code,name,price,supplycode,supplyname,currency,pricenote) values('J30M','J30mat',10,'OLD','OldSup','RMB','OldNote')");
        Browser b = Browser.Admin(site).Get("quote/material_price.aspx?id=" + mid);
        // Adds a second supplier price, 8 USD from NewSup, to a material that starts at price 10
        // from OldSup.
        b.Post(D("sname", "NewSup", "scode", "NEW", "price", "8", "minnum", "1", "maxnum", "100", "leadtime", "7d", "dt_pricedatefrom", "2024-01-01", "ddl_currency", "USD"), B + "btn_add");
        Assert.Contains("NewSup", b.Html);
        int sid = Id("select id from purchase_supply_product where proid=@p0 and sname='NewSup'", mid);
        // Making the new row default swaps it with the material's own supplier fields. The
        // material takes 8, NewSup, NEW and USD, and the old price 10 goes to history. OldSup with
        // its price and note becomes the only supplier row.
        b.Get("quote/material_price.aspx?t=setdefault&isdefault=0&id=" + sid + "&proid=" + mid);
        var m = site.Table("select price,supplyname,supplycode,currency from purchase_material where id=" + mid).Rows[0];
        Assert.Equal(new object[] { 8m, "NewSup", "NEW", "USD" }, new[] { Convert.ToDecimal(m[0]), m[1], m[2], m[3] });
        Assert.Equal(10m, Convert.ToDecimal(site.Scalar("select price from purchase_hisprice where matid=@p0 and supplyname='OldSup'", new SqlParameter("@p0", mid))));
        var sp = site.Table("select id,sname,price,note from purchase_supply_product where proid=" + mid);
        Assert.Equal(1, sp.Rows.Count);
        Assert.Equal("OldSup", sp.Rows[0][1]);
        Assert.Equal(10m, Convert.ToDecimal(sp.Rows[0][2]));
        Assert.Equal("OldNote", sp.Rows[0][3]);
        // Deleting by id must remove the remaining supplier row.
        b.Get("quote/material_price.aspx?t=del&id=" + sp.Rows[0][0]);
        Assert.Equal(0, Id("select count(*) from purchase_supply_product where proid=@p0", mid));
    }

    [Fact]
    public void J30_Setdefault_on_the_default_row_changes_nothing()
    {
        int mid = Insert("insert into purchase_material(code,name,price,supplyname) values('J30D','J30d',5,'KeepSup')");
        // With isdefault=1 nothing may change: no history row, no supplier row and the same
        // supplier name.
        Browser.Admin(site).Get("quote/material_price.aspx?t=setdefault&isdefault=1&id=" + mid + "&proid=" + mid);
        Assert.Equal(0, Id("select count(*) from purchase_hisprice where matid=@p0", mid));
        Assert.Equal(0, Id("select count(*) from purchase_supply_product where proid=@p0", mid));
        Assert.Equal("KeepSup", site.Scalar("select supplyname from purchase_material where id=" + mid));
    }

    [Fact]
    public void J31_Five_newest_history_prices_oldest_first()
    {
        // A fixed material id is enough, with no material row needed. Prices 1 to 7 are inserted
        // oldest first.
        int mid = 900031;
        for (int i = 1; i <= 7; i++) Insert("insert into purchase_hisprice(matid,price) values(@p0,@p1)", mid, i);
        JArray a = JArray.Parse(Browser.Admin(site).Get("quote/ajax/Material_Price.ashx?id=" + mid).Html);
        // The handler must return the five newest prices, 3 to 7, oldest first, with name counting
        // down from 5 to 1.
        Assert.Equal(new[] { 3m, 4m, 5m, 6m, 7m }, a.Select(x => (decimal)x["value"]).ToArray());
        Assert.Equal(new[] { 5, 4, 3, 2, 1 }, a.Select(x => (int)x["name"]).ToArray());
    }

    [Fact]
    public void J32_Supplier_list_searched_and_checked_ones_deleted()
    {
        // Name "J32" plus level B matches Beta and Gamma. Adding tag, contact and mobile prefix
        // narrows the list to Beta alone.
        Insert("insert into purchase_supply(supplycode,supplyname,contactname,mobile,levels,tags) values('J32A','J32 Alpha','Zhang','139001','A','j32fast')");
        int b1 = Insert("insert into purchase_supply(supplycode,supplyname,contactname,mobile,levels,tags) values('J32B','J32 Beta','Li','139002','B','j32fast,j32good')");
        int c1 = Insert("insert into purchase_supply(supplycode,supplyname,contactname,mobile,levels,tags) values('J32C','J32 Gamma','Li','139003','B','')");
        Browser b = Browser.Admin(site).Get("quote/Supply_List.aspx");
        b.Post(D("txt_supplyname", "J32", "ddl_levels", "B"), B + "lb_search");
        Assert.Contains("共 <span id=\"ctl00_body_lbl_total\">2<", b.Html);
        b.Post(D("txt_tags", "j32fast", "txt_contactname", "Li", "txt_mobile", "1390"), B + "lb_search");
        Assert.Equal(1, Rows(b.Html));
        Assert.Contains("J32B", b.Html);
        // An empty id list deletes nothing, and the total stays at the one row the kept filters
        // match.
        b.Post(D("hf_ids", ""), B + "btn_del");
        Assert.Contains("lbl_total\">1<", b.Html);
        // Clears the narrowing fields and sends two ids. Both rows matching name and level are
        // deleted, leaving only Alpha in the table.
        b.Post(D("txt_tags", "", "txt_contactname", "", "txt_mobile", "", "hf_ids", b1 + "," + c1), B + "btn_del");
        Assert.Contains("lbl_total\">0<", b.Html);
        Assert.Equal(1, Id("select count(*) from purchase_supply where supplycode like 'J32%'"));
    }

    [Fact]
    public void J32_Supplier_form_adds_edits_and_deletes_through_redirect()
    {
        // redirect.aspx with an unknown supplier code lands on the blank add form. Once the code
        // exists, it lands on that supplier's edit form.
        Browser b = Browser.Admin(site).Get("quote/redirect.aspx?t=supply&code=J32NEW");
        Assert.EndsWith("Supply_Addedit.aspx?id=", b.Url);
        b.Post(D("supplycode", "J32NEW", "supplyname", "J32 New", "mobile", "1381", "taxrate", "13", "levels", "A", "tags", "j32t"), B + "btn_add");
        Assert.Contains("操作成功", b.Html);
        int id = Id("select id from purchase_supply where supplycode='J32NEW'");
        Assert.Equal("13", site.Scalar("select taxrate from purchase_supply where id=" + id));
        b.Get("quote/redirect.aspx?t=supply&code=J32NEW");
        Assert.EndsWith("Supply_Addedit.aspx?id=" + id, b.Url);
        Assert.Contains("value=\"J32 New\"", b.Html);
        // The apostrophe in the name must be stored exactly as typed.
        b.Post(D("mobile", "1382", "supplyname", "J32 O'Neil"), B + "edit");
        Assert.Equal("1382 J32 O'Neil", string.Join(" ", site.Table("select mobile, supplyname from purchase_supply where id=" + id).Rows[0].ItemArray));
        b.Post(null, B + "delete");
        Assert.Equal(0, Id("select count(*) from purchase_supply where supplycode='J32NEW'"));
        Insert("insert into purchase_material(code,name) values('J32MAT','m')");
        // The compareprice target must send a material code to that material's price page, by id.
        b.Get("quote/redirect.aspx?t=compareprice&code=J32MAT");
        Assert.EndsWith("material_price.aspx?id=" + Id("select id from purchase_material where code='J32MAT'"), b.Url);
    }

    [Fact]
    public void J33_Customer_form_refuses_existing_code_edits_and_deletes()
    {
        Browser b = Browser.Admin(site).Get("quote/customer_addedit.aspx");
        b.Post(D("customercode", "J33C", "name", "J33 Cust", "city", "Suzhou"), B + "btn_add");
        Assert.Contains("操作成功", b.Html);
        int id = Id("select id from purchase_customer where customercode='J33C'");
        // Adding an existing code is refused, and so is editing a customer to another customer's
        // code.
        b.Get("quote/customer_addedit.aspx").Post(D("customercode", "J33C", "name", "Dup"), B + "btn_add");
        Assert.Contains("客户号已经存在", b.Html);
        Insert("insert into purchase_customer(customercode,name) values('J33D','Other')");
        b.Get("quote/customer_addedit.aspx?id=" + id).Post(D("customercode", "J33D"), B + "edit");
        Assert.Contains("客户号已经存在", b.Html);
        b.Get("quote/customer_addedit.aspx?id=" + id).Post(D("city", "Wuxi"), B + "edit");
        Assert.Equal("Wuxi", site.Scalar("select city from purchase_customer where id=" + id));
        b.Post(null, B + "delete");
        Assert.Equal(0, Id("select count(*) from purchase_customer where customercode='J33C'"));
    }

    [Fact]
    public void J33_Customer_note_comes_back_unchanged_after_two_saves()
    {
        Browser b = Browser.Admin(site);
        int id = Insert("insert into purchase_customer(customercode,name,note) values('J33N','N','Note 1')");
        // Two saves with no changes must leave the note text identical.
        for (int i = 0; i < 2; i++) b.Get("quote/customer_addedit.aspx?id=" + id).Post(null, B + "edit");
        Assert.Equal("Note 1", site.Scalar("select note from purchase_customer where id=" + id));
    }

    [Fact]
    public void J33_Customer_list_searched_paged_and_checked_ones_deleted()
    {
        // 22 rows give 20 on page 1 and 2 on page 2.
        for (int i = 0; i < 22; i++) Insert("insert into purchase_customer(customercode,name,paytype) values(@p0,'J33L','T/T')", "J33L" + i);
        Browser b = Browser.Admin(site).Get("quote/Customer_List.aspx");
        b.Post(D("txt_name", "J33L", "txt_paytype", "T/T"), B + "lb_search");
        Assert.Contains("lbl_total\">22<", b.Html);
        Assert.Equal(20, Rows(b.Html));
        b.Post(null, "__doPostBack:" + Pager(b.Html, "2"));
        Assert.Equal(2, Rows(b.Html));
        // The non-numeric entry in the id list must not stop the valid id from being deleted, so
        // the total drops to 21.
        b.Post(D("hf_ids", Id("select id from purchase_customer where customercode='J33L0'") + ",x"), B + "btn_del");
        Assert.Contains("lbl_total\">21<", b.Html);
    }

    [Fact]
    public void J34_Maker_added_then_listed_and_searched_with_total()
    {
        Browser b = Browser.Admin(site).Get("quote/Maker_List.aspx");
        // Saving on the list page adds the maker and shows the list again, with the total counting
        // all makers.
        b.Post(D("txt_code", "J34A", "txt_name", "J34 Maker", "txt_fullname", "J34 Maker Ltd", "txt_note", "n"), B + "btn_save");
        Assert.Contains("J34 Maker Ltd", b.Html);
        Assert.Contains("lbl_total\">" + site.Scalar("select count(*) from purchase_maker") + "<", b.Html);
        Assert.Equal("J34 Maker Ltd", site.Scalar("select fullname from purchase_maker where code='J34A'"));
        Insert("insert into purchase_maker(code,name) values('J34B','J34 Other')");
        // Code and name both filter by substring, so "J34 Other" fails the name filter "Maker".
        b.Get("quote/Maker_List.aspx").Post(D("txt_code", "J34", "txt_name", "Maker"), B + "btn_search");
        Assert.Contains("lbl_total\">1<", b.Html);
        Assert.Contains("J34 Maker Ltd", b.Html);
    }

    [Fact]
    public void Lists_search_made_on_page_2_shows_its_first_page()
    {
        Browser b = Browser.Admin(site);
        // Each entry lists, separated by spaces: page, search field, search button, and the table
        // with the columns to fill.
        foreach (string l in new[] { "admin/Query.aspx productname btn_search purchase_bom(productname)", "quote/bom_list.aspx txt_productname lb_search purchase_bom(productname)",
            "quote/quote_list.aspx txt_productname lb_search purchase_quote(productname)", "quote/MaterialList.aspx txt_key lb_search purchase_material(code,spec,supplyname,maker,name)",
            "quote/Supply_List.aspx txt_supplyname lb_search purchase_supply(supplyname)", "quote/Customer_List.aspx txt_name lb_search purchase_customer(name)",
            "quote/Maker_List.aspx txt_name btn_search purchase_maker(name)", "admin/UserLists.aspx txt_username lb_search users_users(username)" })
        {
            string[] a = l.Split(' ');
            // Pages under admin use the ContentPlaceHolder1 prefix; quote pages use the body
            // prefix.
            string p = a[0][0] == 'a' ? "ctl00$ContentPlaceHolder1$" : B;
            // 22 rows make a second page; the first two get L16x names and the rest L16o. The
            // material table's list has five columns, so four empty strings come before the name.
            for (int i = 0; i < 22; i++) Insert("insert into " + a[3] + " values(" + (a[3].Contains("spec") ? "'','','','',@p0)" : "@p0)"), (i < 2 ? "L16x" : "L16o") + i);
            // Posts a fixed pager control, and the current page must then show as a plain span
            // holding 2.
            b.Get(a[0]).Post(null, "__doPostBack:" + p + "DataPager1$ctl00$ctl01");
            Assert.Contains("<span>2</span>", b.Html);
            // A search made while on page 2 must show the first page of results, where L16x1
            // appears.
            b.Post(new Dictionary<string, string> { { p + a[1], "L16x" } }, p + a[2]);
            Assert.Contains("L16x1<", b.Html);
        }
    }

    [Fact]
    public void J35_Parameter_added_to_its_type_with_order()
    {
        Browser b = Browser.Admin(site).Get("quote/Param.aspx?types=shipmethod");
        // The add button's id is txt_add. The new parameter must take its type from the query
        // string and its own id as its order.
        b.Post(D("txt_cat", "J35Rail"), B + "txt_add");
        Assert.Contains("J35Rail", b.Html);
        var r = site.Table("select id,types,orderid from purchase_param where paramname='J35Rail'").Rows[0];
        Assert.Equal("shipmethod", r[1]);
        Assert.Equal(Convert.ToInt32(r[0]), Convert.ToInt32(r[2]));
        // Without types the page lists a different type, so the new entry is absent.
        Assert.DoesNotContain("J35Rail", b.Get("quote/Param.aspx").Html);
    }

    [Fact]
    public void J36_Currency_added_with_rate()
    {
        Browser b = Browser.Admin(site).Get("quote/Currency.aspx");
        b.Post(D("txt_cat", "J36X", "txt_rate", "7.25"), B + "txt_add");
        Assert.Contains("J36X", b.Html);
        // The rate must be stored with its decimals.
        Assert.Equal(7.25m, Convert.ToDecimal(site.Scalar("select rate from purchase_param where paramname='J36X' and types='currency'")));
    }

    [Fact]
    public void J37_Tag_added_with_colour_listed_and_deleted()
    {
        Browser b = Browser.Admin(site).Get("quote/Tags.aspx?t=maker");
        // The tags page posts plain field names without a prefix. The colour is stored and shown
        // as data-color.
        b.Post(new Dictionary<string, string> { { "txt_tagname", "J37tag" }, { "color", "#ff0000" } }, "btn_add");
        Assert.Contains("data-color=\"#ff0000\">J37tag", b.Html);
        Assert.DoesNotContain("J37tag", b.Get("quote/Tags.aspx").Html);
        int id = Id("select id from purchase_tags where tagname='J37tag' and types='maker'");
        // Passing theid in the query string deletes that tag.
        b.Get("quote/Tags.aspx?t=maker&theid=" + id);
        Assert.Equal(0, Id("select count(*) from purchase_tags where tagname='J37tag'"));
    }
}
