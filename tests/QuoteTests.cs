/*
 * End-to-end tests of the quote module, driving its pages through a Browser and checking rows in
 * the shared SiteFixture database. Most tests seed a two-item BOM with Bom, create a quote through
 * the add page with Add, then check the stored fees, the rendered pages or the AJAX answers. Every
 * fee check follows one rule: material is num × price × currency rate, work is hours × work price,
 * the manager, profit and adjust fees are their rates as percent of material plus work, and price
 * is that base × (1 + rates) + tooling. Codes get a random suffix so tests sharing one database
 * never collide. The mail test switches sending on and always switches it back off in finally.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The "site" collection makes xUnit hand every test here the same SiteFixture and run them one at
/// a time, so database rows and config written by one test can be seen by the next.
/// </summary>
[Collection("site")]
public class QuoteTests
{
    readonly SiteFixture site;
    public QuoteTests(SiteFixture site) { this.site = site; }

    /// <summary>
    /// Appends six hex digits of a new GUID, e.g. "J46" gives something like "J46-3fa2c1"; Bom then
    /// reuses the result as product, customer and material prefix.
    /// </summary>
    static string Code(string job) { return job + "-" + Guid.NewGuid().ToString("N").Substring(0, 6); }

    /// <summary>
    /// Takes alternating name/value pairs and prefixes each name with the master page's
    /// "ctl00$body$" so it matches the control names of the posted form; a repeated name keeps its
    /// last value.
    /// </summary>
    static Dictionary<string, string> F(params string[] kv)
    {
        var d = new Dictionary<string, string>();
        for (int i = 0; i < kv.Length; i += 2) d["ctl00$body$" + kv[i]] = kv[i + 1];
        return d;
    }

    /// <summary>
    /// A BOM of two items (customer code = p): p-A 4 × 2.5 RMB (rate 1) and p-B 10 × 1.2 in currency p-C (rate 6.5).
    /// </summary>
    int Bom(string p)
    {
        // One batch: the currency row p-C, both materials, the BOM header, whose SCOPE_IDENTITY id
        // links the two items, and a final select that returns that id; only item p-B gets a unit,
        // which the mail test later expects as "kg".
        return Convert.ToInt32(site.Scalar(@"insert into purchase_param(paramname,types,rate) values(@c,'currency',6.5);
insert into purchase_material(code,name,price,currency,supplycode,supplyname) values(@a,'Bolt',2.5,'RMB','S1','Sup ' + @p);
insert into purchase_material(code,name,price,currency,supplycode,supplyname) values(@b,'Chip',1.2,@c,'S2','Sup ' + @p);
insert into purchase_bom(productcode,productname,revision,customercode,customername) values(@p,'Prod ' + @p,1,@p,'Cust ' + @p);
declare @id int; set @id = SCOPE_IDENTITY();
insert into purchase_bom_items(bomid,mcode,mname,num) values(@id,@a,'Bolt',4);
insert into purchase_bom_items(bomid,mcode,mname,num,unit) values(@id,@b,'Chip',10,'kg');
select @id", new SqlParameter("@p", p), new SqlParameter("@a", p + "-A"), new SqlParameter("@b", p + "-B"), new SqlParameter("@c", p + "-C")));
    }

    /// <summary>A new quote through quote_add.aspx: work 2 h × 50, rates 5/10/3 %, tooling 30. Its id, or null.</summary>
    static string Add(Browser b, int bom, string code, string rev = "1", string tax = "13")
    {
        // btn_read loads the BOM into the form first; the save post then sends the quote fields
        // against that loaded state.
        b.Get("/quote/quote_add.aspx").Post(F("bomid", bom.ToString()), "ctl00$body$btn_read");
        b.Post(F("quotecode", code, "quotename", "N " + code, "revision", rev, "quantity", "100", "tax", tax, "workhour", "2", "toolingcost", "30", "adjustrate", "3"), "ctl00$body$btn_save");
        // A saved quote's page links to quote_edit.aspx with its id; a refused save shows no such
        // link, so Add returns null.
        Match m = Regex.Match(b.Html, @"quote_edit\.aspx\?id=(\d+)");
        return m.Success ? m.Groups[1].Value : null;
    }

    /// <summary>
    /// Uses p both as the BOM's code and as the quote code, revision 1.
    /// </summary>
    string Quote(Browser b, string p) { return Add(b, Bom(p), p); }

    /// <summary>materialfee, workfee, mgrfee, profitfee, adjustfee, price.</summary>
    decimal[] Fees(string id)
    {
        // Columns come back in the order of the summary; int.Parse throws if a failed Add gave a
        // null id.
        return site.Table("select materialfee, workfee, mgrfee, profitfee, adjustfee, price from purchase_quote where id=" + int.Parse(id)).Rows[0].ItemArray.Select(Convert.ToDecimal).ToArray();
    }

    int[] ItemIds(string id)
    {
        // Ordered by id so index 0 is p-A and index 1 is p-B, the order the BOM items were
        // inserted.
        return site.Table("select id from purchase_quote_items where quoteid=" + int.Parse(id) + " order by id").Rows.Cast<System.Data.DataRow>().Select(r => Convert.ToInt32(r[0])).ToArray();
    }

    [Fact]
    public void J46_New_quote_from_bom_computes_fees_and_refuses_same_code_and_revision()
    {
        Browser b = Browser.Admin(site);
        var f = b.Get("/quote/quote_add.aspx").Fields();
        // Defaults of a blank add form: rates 5/10/0 %, work price 50, all else 0.
        Assert.Equal(new[] { "5", "10", "0", "50", "0", "0", "0" }, new[] { "mgrrate", "profitrate", "adjustrate", "workprice", "tax", "workhour", "toolingcost" }.Select(k => f["ctl00$body$" + k]));
        // A BOM id with no row gives the not-found message.
        Assert.Contains("系统未检测到BOM单据", b.Post(F("bomid", "999999"), "ctl00$body$btn_read").Html);

        string p = Code("J46"), id = Quote(b, p);
        Assert.Contains("保存成功", b.Html);
        var q = site.Table("select productcode, customercode, bomrevision, sellname, isdraft from purchase_quote where id=" + int.Parse(id)).Rows[0].ItemArray;
        // Product and customer are both p because Bom writes p to both; a new quote is a draft
        // (isdraft 1) and is sold by the logged-in admin.
        Assert.Equal(new object[] { p, p, "1.00", "管理员", 1 }, q);
        var items = site.Table("select itemcode, num, price, currency, supplyname from purchase_quote_items where quoteid=" + int.Parse(id) + " order by id");
        // The second item carries its material's price 1.2 and currency p-C, the currency whose
        // rate is 6.5.
        Assert.Equal(new object[] { p + "-B", 10m, 1.2m, p + "-C", "Sup " + p }, items.Rows[1].ItemArray);
        // material 4×2.5×1 + 10×1.2×6.5 = 88; work 2×50 = 100; fees 5/10/3 % of 188; price 188×1.18 + 30
        Assert.Equal(new[] { 88m, 100m, 9.4m, 18.8m, 5.64m, 251.84m }, Fees(id));

        // A different BOM but the same quote code and default revision 1 is refused.
        Assert.Null(Add(b, Bom(p + "x"), p));
        Assert.Contains("同版本的报价单号已经存在", b.Html);
        // An empty tax also blocks saving, and the count proves no row was written.
        Assert.Null(Add(b, Bom(p + "t"), p + "t", tax: ""));
        Assert.Equal(0, site.Scalar("select count(*) from purchase_quote where quotecode=@p", new SqlParameter("@p", p + "t")));
    }

    [Fact]
    public void J47_Item_edited_in_the_quote_form_recomputes_the_fees()
    {
        Browser b = Browser.Admin(site);
        string id = Quote(b, Code("J47"));
        // Raises the GridView's Edit command on row 0 the way __doPostBack would, with no button
        // named.
        b.Get("/quote/quote_edit.aspx?id=" + id).Post(new Dictionary<string, string> { { "__EVENTTARGET", "ctl00$body$gv_items" }, { "__EVENTARGUMENT", "Edit$0" } }, null);
        // The edit row's input names are scraped; the assertion below shows boxes[0] and boxes[1]
        // take num and price.
        var boxes = Regex.Matches(b.Html, @"name=""(ctl00\$body\$gv_items\$[^""]+)""").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
        // Update$0 saves row 0 as 5 × 3; p-B's 10 × 1.2 × 6.5 = 78 is unchanged.
        b.Post(new Dictionary<string, string> { { boxes[0], "5" }, { boxes[1], "3" }, { "__EVENTTARGET", "ctl00$body$gv_items" }, { "__EVENTARGUMENT", "Update$0" } }, null);
        Assert.Equal(new object[] { 5m, 3m }, site.Table("select num, price from purchase_quote_items where id=" + ItemIds(id)[0]).Rows[0].ItemArray);
        // material 5×3 + 78 = 93; base 193
        Assert.Equal(new[] { 93m, 100m, 9.65m, 19.3m, 5.79m, 257.74m }, Fees(id));
    }

    [Fact]
    public void J47_Quote_form_warns_fixes_price_saves_and_deletes()
    {
        Browser b = Browser.Admin(site);
        string id = Quote(b, Code("J47"));
        // Setting the stored material fee to 50 makes it differ from the item sum 88, which is
        // what triggers the warning.
        site.Scalar("update purchase_quote set materialfee=50 where id=@p", new SqlParameter("@p", int.Parse(id)));
        Assert.Contains("警告：报价单物料价格和子件价格不同", b.Get("/quote/quote_edit.aspx?id=" + id).Html);

        // Fixing the price with rates 10/10 while adjust stays 3 %.
        b.Post(F("materialfee", "60", "mgrrate", "10", "profitrate", "10"), "ctl00$body$fix_price");
        // the typed material fee is kept: base 160; price 160×1.23 + 30
        Assert.Equal(new[] { 60m, 100m, 16m, 16m, 4.8m, 226.8m }, Fees(id));

        // An ordinary save recomputes material from the items, dropping the fixed 60.
        b.Get("/quote/quote_edit.aspx?id=" + id).Post(F("workhour", "4", "quotename", "Renamed"), "ctl00$body$btn_save");
        Assert.Contains("操作成功", b.Html);
        Assert.Equal("Renamed", site.Scalar("select quotename from purchase_quote where id=" + int.Parse(id)));
        // material back from the items (88), work 4×50: base 288; price 288×1.23 + 30
        Assert.Equal(new[] { 88m, 200m, 28.8m, 28.8m, 8.64m, 384.24m }, Fees(id));

        // The redirect target is read from Location and checked against the list page.
        b.Get("/quote/quote_edit.aspx?id=" + id).Post(null, "ctl00$body$delete", false);
        Assert.EndsWith("/quote/quote_list.aspx", b.Location);
        Assert.Equal(0, site.Scalar("select count(*) from purchase_quote where id=" + int.Parse(id)));
        // The quote's items are deleted with it.
        Assert.Empty(ItemIds(id));
    }

    [Fact]
    public void J48_Price_adjust_saves_prices_and_quantities_and_recomputes()
    {
        Browser b = Browser.Admin(site);
        string id = Quote(b, Code("J48"));
        int[] items = ItemIds(id);
        // The adjust page hands the work hours to its script and tags each item row with data-id.
        Assert.Contains("var _workhour=2", b.Get("/quote/quote_edit_price_adjust.aspx?id=" + id).Html);
        Assert.Contains("data-id=\"" + items[1] + "\"", b.Html);
        // id, price and quantity are "$"-terminated lists matched by position: item 0 gets price 3
        // × 5, item 1 price 1 × 10.
        b.PostTo("/quote/quote_edit_price_adjust.aspx?t=save", new Dictionary<string, string> {
            { "quoteid", id }, { "id", items[0] + "$" + items[1] + "$" }, { "price", "3$1$" }, { "quantity", "5$10$" } });
        // material 5×3 + 10×1×6.5 = 80; base 180
        Assert.Equal(new[] { 80m, 100m, 9m, 18m, 5.4m, 242.4m }, Fees(id));
    }

    [Fact]
    public void J49_Detail_and_print_show_fees_total_and_items()
    {
        Browser b = Browser.Admin(site);
        string p = Code("J49"), id = Quote(b, p);
        b.Get("/quote/quote_detail.aspx?id=" + id);
        // The detail page shows fees with four decimals (9.4000) and the price 251.84.
        Assert.Contains("<span id=\"mgrfee\">9.4000</span>", b.Html);
        Assert.Contains("251.84", b.Html);
        Assert.Contains(p + "-B", b.Html);
        b.Get("/quote/quote_print.aspx?quoteid=" + id);
        // Print shows the quote code with its revision as "v1.00".
        Assert.Contains(p + " v1.00", b.Html);
        Assert.Contains("<span id=\"total\">251.84</span>", b.Html);
        Assert.Contains(p + "-A", b.Html);

        // items whose materials have no price cost 0: work 100; price 100×1.18 + 30
        int bom = Convert.ToInt32(site.Scalar("insert into purchase_bom(productcode,revision) values(@p,1); declare @id int; set @id = SCOPE_IDENTITY(); insert into purchase_bom_items(bomid,mcode,num) values(@id,@p,2); select @id", new SqlParameter("@p", p + "n")));
        // This BOM's only item has no purchase_material row, so material is 0 and the base is the
        // work alone: 5, 10 and 3 % of 100.
        id = Add(b, bom, p + "n");
        Assert.Equal(new[] { 0m, 100m, 5m, 10m, 3m, 148m }, Fees(id));
        Assert.Contains("148", b.Get("/quote/quote_detail.aspx?id=" + id).Html);
        Assert.Contains("<span id=\"total\">148", b.Get("/quote/quote_print.aspx?quoteid=" + id).Html);
    }

    [Fact]
    public void J50_Quick_fix_saves_rates_and_recomputes_the_price()
    {
        Browser b = Browser.Admin(site);
        string id = Quote(b, Code("J50"));
        // The quick-fix form shows the stored 5 % manager rate with four decimals.
        Assert.Contains("id=\"_mgrrate\" value=\"5.0000\"", b.Get("/quote/quote_detail_quickfix.aspx?quoteid=" + id).Html);
        // Posted straight to the page with t=update; field names carry a leading underscore.
        b.PostTo("/quote/quote_detail_quickfix.aspx", new Dictionary<string, string> { { "t", "update" }, { "quoteid", id },
            { "_workhour", "3" }, { "_workprice", "40" }, { "_mgrrate", "6" }, { "_profitrate", "12" }, { "_adjustrate", "2" } });
        Assert.Equal(new object[] { 3m, 40m, 6m, 12m, 2m }, site.Table("select workhour, workprice, mgrrate, profitrate, adjustrate from purchase_quote where id=" + int.Parse(id)).Rows[0].ItemArray);
        // work 3×40 = 120; base 88 + 120 = 208; price 208×1.20 + 30
        Assert.Equal(new[] { 88m, 120m, 12.48m, 24.96m, 4.16m, 279.6m }, Fees(id));
    }

    [Fact]
    public void J52_J51_Revision_copies_the_quote_with_items_and_history_lists_all_revisions()
    {
        Browser b = Browser.Admin(site);
        // other has a different code and is used to show history lists only one code's revisions.
        string p = Code("J52"), id = Quote(b, p), other = Quote(b, Code("J52"));
        // The copy form proposes revision 2, one above the existing 1.
        Assert.Contains("value=\"2\"", b.Get("/quote/quote_fz.aspx?quoteid=" + id).Html);
        // The AJAX copy answers the new quote's id; the copy keeps the code and price and starts
        // as a draft.
        string copy = b.Get("/quote/ajax/quote_fz.aspx?quoteid=" + id + "&revision=2").Html;
        var r = site.Table("select quotecode, revision, isdraft, price from purchase_quote where id=" + int.Parse(copy)).Rows[0].ItemArray;
        Assert.Equal(new object[] { p, 2m, 1, 251.84m }, r);
        Assert.Equal(2, ItemIds(copy).Length);
        // Copying to a revision that now exists answers "-1", and the form then proposes 3.
        Assert.Equal("-1", b.Get("/quote/ajax/quote_fz.aspx?quoteid=" + id + "&revision=2").Html);
        Assert.Contains("value=\"3\"", b.Get("/quote/quote_fz.aspx?quoteid=" + id).Html);

        // History opened from the copy lists both revisions of p and not the other quote.
        b.Get("/quote/quote_history.aspx?id=" + copy);
        Assert.Contains("quote_detail.aspx?id=" + id + "\"", b.Html);
        Assert.Contains("quote_detail.aspx?id=" + copy + "\"", b.Html);
        Assert.DoesNotContain("quote_detail.aspx?id=" + other + "\"", b.Html);
    }

    [Fact]
    public void J45_Quote_list_searches_and_deletes_with_items()
    {
        Browser b = Browser.Admin(site);
        // id2 has the same quote code p at revision 2, on a BOM whose customer is "Cust " + p +
        // "b".
        string p = Code("J45"), id = Quote(b, p), id2 = Add(b, Bom(p + "b"), p, "2");
        b.Get("/quote/quote_list.aspx").Post(F("txt_quotecode", p), "ctl00$body$lb_search");
        Assert.Contains("quote_edit.aspx?id=" + id + "\"", b.Html);
        Assert.Contains("quote_edit.aspx?id=" + id2 + "\"", b.Html);
        // Adding the id and customer filters leaves only id2.
        b.Post(F("txt_quotecode", p, "txt_id", id2, "txt_customername", "Cust " + p + "b"), "ctl00$body$lb_search");
        Assert.DoesNotContain("quote_edit.aspx?id=" + id + "\"", b.Html);
        Assert.Contains("quote_edit.aspx?id=" + id2 + "\"", b.Html);
        // A non-numeric id still renders the search form but matches nothing.
        b.Post(F("txt_id", "x" + id2), "ctl00$body$lb_search");
        Assert.Contains("ctl00$body$lb_search", b.Html);
        Assert.DoesNotContain("quote_edit.aspx?id=" + id2 + "\"", b.Html);
        // The status filter "1" hides id2.
        b.Post(F("txt_id", "", "txt_customername", "", "ddl_status", "1"), "ctl00$body$lb_search");
        Assert.DoesNotContain("quote_edit.aspx?id=" + id2 + "\"", b.Html);

        // A quote inserted outside the test's code shows deleting by ids leaves other rows alone.
        int keep = Convert.ToInt32(site.Scalar("insert into purchase_quote(quotecode) values('k'); select SCOPE_IDENTITY()"));
        // The list's script is kept to see whether delete reloads the page.
        string js = b.Get("/quote/quote_list.aspx").Html;
        // Both ids go comma-separated in the query.
        b.Get("/quote/quote_list.aspx?t=del&ids=" + id + "," + id2);
        // 删除 calls t=del in the background, then reloads the list.
        if (Regex.IsMatch(js, @"t:'del'[^>]*location\.reload\(\)")) b.Get("/quote/quote_list.aspx");
        Assert.Contains("quote_edit.aspx?id=" + keep + "\"", b.Html);
        // No quote with code p is left, covering both revisions.
        Assert.Equal(0, site.Scalar("select count(*) from purchase_quote where quotecode=@p", new SqlParameter("@p", p)));
        Assert.Empty(ItemIds(id).Concat(ItemIds(id2)));
    }

    [Fact]
    public void J53_Price_lookups_answer_from_earlier_quotes_and_supplier_prices()
    {
        Browser b = Browser.Admin(site);
        string p = Code("J53"), id = Quote(b, p);
        // With an id one above the quote the lookup finds it and answers its price; with the
        // quote's own id it answers 0, so that quote is not counted.
        Assert.Equal("251.8400", b.Get("/quote/ajax/lastest_price.aspx?code=" + p + "-A&id=" + (int.Parse(id) + 1) + "&customercode=" + p).Html);
        Assert.Equal("0", b.Get("/quote/ajax/lastest_price.aspx?code=" + p + "-A&id=" + id + "&customercode=" + p).Html);
        // p-B's history shows the supplier and, in one row, the quantity 10 next to the customer.
        b.Get("/quote/lastest_quote_his.aspx?code=" + p + "-B&id=0");
        Assert.Contains("Sup " + p, b.Html);
        Assert.Contains("<td>10.0000</td><td>Cust " + p, b.Html);

        // One material with its own default supplier price and a second supplier's price.
        int mid = Convert.ToInt32(site.Scalar(@"insert into purchase_categories(catname,code,iscat,price,currency,supplyname) values('Part',@p,0,5,'RMB','Default '+@p);
declare @id int; set @id = SCOPE_IDENTITY();
insert into purchase_supply_product(proid,mcode,sname,price,currency) values(@id,@p,'Other '+@p,3,'USD'); select @id", new SqlParameter("@p", p)));
        Assert.Equal("2$3", b.Get("/quote/ajax/aya_price.aspx?mid=" + mid).Html);
        b.Get("/quote/query_supply_by_code.aspx?mid=" + mid);
        // The supplier page lists the default and the other supplier side by side.
        Assert.Contains("<td>Default " + p + "</td><td>Other " + p + "</td>", b.Html);
    }

    [Fact]
    public void J54_Pickers_and_plain_pages_render()
    {
        Browser b = Browser.Admin(site);
        string p = Code("J54"), id = Quote(b, p);
        site.Scalar("insert into purchase_customer(customercode,name) values(@p,'C'); insert into purchase_supply(supplycode,supplyname) values(@p,'S')", new SqlParameter("@p", p));
        // The pickers embed their rows as JSON, found here by the new codes.
        Assert.Contains("\"customercode\":\"" + p + "\"", b.Get("/quote/pop_customer.aspx").Html);
        Assert.Contains("\"supplycode\":\"" + p + "\"", b.Get("/quote/pop_supply.aspx").Html);
        Assert.Contains(p + "-A", b.Get("/quote/quote_edit_supply.aspx?id=" + id).Html);
        Assert.Contains("Pop_Bom.aspx", b.Get("/quote/select_Product.aspx").Html);
        Assert.Contains("物料费", b.Get("/quote/tip.aspx").Html);
        Assert.Contains("ajax/lastest_price.aspx", b.Get("/quote/quote_price_item.aspx?code=x&id=1").Html);
        Assert.Contains("费率", b.Get("/quote/cale/cal_rate.aspx").Html);
    }

    /// <summary>Follows the link on b's page whose href holds `href`, sees `text` there, and puts b back on the page.</summary>
    internal static void Follow(Browser b, string href, string text)
    {
        // Get replaces Url and Html, so both are saved to be put back afterwards.
        string url = b.Url, html = b.Html;
        // Takes the first href that contains the fragment; Regex.Escape keeps "?" or "." in it
        // literal.
        Match m = Regex.Match(html, "href=\"([^\"]*" + Regex.Escape(href) + "[^\"]*)\"");
        Assert.True(m.Success, href + " not on " + url);
        // The href is HTML-decoded (e.g. &amp; back to &) and resolved against the page's URL
        // before it is opened.
        Assert.Contains(text, b.Get(new Uri(new Uri(url), System.Net.WebUtility.HtmlDecode(m.Groups[1].Value)).ToString()).Html);
        // Restoring the page lets a caller follow several links from one page without reloading
        // it.
        b.Url = url; b.Html = html;
    }

    [Fact]
    public void Issue20_Screens_open_from_menus_and_pages()
    {
        Browser b = Browser.Admin(site);
        string id = Quote(b, Code("I20")), e = "quote/quote_edit.aspx?id=" + id, s = "quote/quote_edit_supply.aspx?id=" + id, m = "quote/MaterialList.aspx", x = "export_data.aspx?types=";
        // Read in threes: page to open, href fragment to find on it, text expected on the target.
        string[] l = { "admin/Default.aspx", "admin/About_Intro.aspx", "采购报价系统", "admin/UserLists.aspx", "UserImportsFromAD.aspx", "btn_import",
            "admin/UserLists.aspx", "UserTb_ad.aspx", "tb_user", "admin/UserLists.aspx", x + "users", "导出系统用户列表", "admin/UserDept.aspx", x + "dept", "部门列表",
            "quote/bom_list.aspx", "quote/Param.aspx", "运输方式", "quote/Supply_List.aspx", "ImportData.aspx?types=supplylist", "导入供应商数据",
            "quote/Supply_List.aspx", x + "supplylist", "导出供应商列表", m, "ImportData.aspx?types=productlist", "导入物料", m, "ImportData.aspx?types=price", "物品价格和",
            m, x + "productlist", "导出物品列表", m, x + "cat", "导出物品分类", m, x + "price", "导出物品价格", e, "tip.aspx", "物料费", e, "cal_rate.aspx", "费率计算",
            e, "t=compareprice", "添加供应商价格", e, "quote_price_item.aspx", "lastest_price", e, "quote_edit_supply.aspx", "-A", s, "t=supply", "商户编号VNR" };
        for (int i = 0; i < l.Length; i += 3) Follow(b.Get(l[i]), l[i + 1], l[i + 2]);
        // b is back on the supply page s; opening gv_list's row 0 in edit mode reveals the
        // pop_supply link.
        b.Post(new Dictionary<string, string> { { "__EVENTARGUMENT", "Edit$0" } }, "__doPostBack:gv_list");
        Follow(b, "pop_supply.aspx", "选择供应商");
    }

    int User(string name)
    {
        object uid = site.Scalar("insert into users_users(username,password,displayname,email,department) values(@p,@w,@p,@p+'@example.com','QA'); select SCOPE_IDENTITY()",
            new SqlParameter("@p", name), new SqlParameter("@w", UsersHelper.Hash("pw")));
        // The quote1 role is given to the new user.
        site.Scalar("insert into users_usersinroles(uid,rolename) values(@p,'quote1')", new SqlParameter("@p", Convert.ToInt32(uid)));
        return Convert.ToInt32(uid);
    }

    void SendMail(string v)
    {
        // Writes issendmail into the site's config through the fixture.
        site.Config("issendmail", v);
    }

    [Fact]
    public void J43_Quote_submit_approves_without_approvers_and_else_waits_on_the_first_who_is_mailed()
    {
        Browser b = Browser.Admin(site);
        string id = Quote(b, Code("J43"));
        // With no approver chosen, submitting takes the quote out of draft and sets auditstatus 1.
        b.Get("/quote/NextStep.aspx?t=quote&id=" + id).Post(null, "ctl00$body$btn_submit", false);
        Assert.EndsWith("/quote/quote_list.aspx", b.Location);
        Assert.Equal(new object[] { 0, 1 }, site.Table("select isdraft, auditstatus from purchase_quote where id=" + id).Rows[0].ItemArray);

        string u = "qa" + Guid.NewGuid().ToString("N").Substring(0, 6), p = Code("J43");
        int uid = User(u);
        // Mail is switched on only inside try, and finally sets it back to "0" so later tests
        // sharing the site send nothing.
        SendMail("1");
        try
        {
            b = Browser.Admin(site);
            id = Quote(b, p);
            // Mails already sent are counted so Skip leaves only the one this submit sends.
            int mails = site.Mails().Length;
            // Choosing uid as first approver leaves auditstatus 0 and records the user as waituid
            // and audit1name.
            b.Get("/quote/NextStep.aspx?t=quote&id=" + id).Post(F("ddl_audit1", uid.ToString()), "ctl00$body$btn_submit", false);
            Assert.EndsWith("/quote/quote_list.aspx", b.Location);
            Assert.Equal(new object[] { 0, 0, uid, u }, site.Table("select isdraft, auditstatus, waituid, audit1name from purchase_quote where id=" + id).Rows[0].ItemArray);
            string mail = site.Mails().Skip(mails).Single();
            Assert.Contains("X-Stub-To: " + u + "@example.com", mail);
            // The part after the first blank line, which ends the headers, is base64 with line
            // breaks; whitespace is stripped before decoding it as UTF-8.
            string body = Encoding.UTF8.GetString(Convert.FromBase64String(Regex.Replace(Regex.Split(mail, "\r?\n\r?\n")[1], @"\s", "")));
            Assert.Contains("<td>" + p + "</td>", body);
            Assert.Contains("251.84", body);
            // The item row in the body shows code, name, quantity with four decimals and the unit
            // kg.
            Assert.Contains("<td>" + p + "-B</td><td>Chip</td><td>10.0000</td><td>kg</td>", body);
        }
        finally { SendMail("0"); }
    }
}
