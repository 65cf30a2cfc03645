/*
 * Tests the data import and export pages, the file upload handlers and the material lookup end to
 * end, through an admin Browser plus direct SQL on the shared SiteFixture. Import builds each
 * workbook from the site's own template, so the cells always follow the template's header order.
 * Col flattens a query to "a=b,c=d" for short assertions. The constructor makes the site's temp
 * folder, and the export test expects its redirect to land there. The last test runs TableToExcel2
 * in a separate ASP.NET host, built in a scratch folder from the test binaries and the site's
 * web.config.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

[Collection("site")]
public class DataTests
{
    readonly SiteFixture site;
    public DataTests(SiteFixture s) { site = s; Directory.CreateDirectory(Path.Combine(site.Site, "temp")); }

    /// <summary>
    /// Each row's values are joined by "=" and the rows by ",", so two rows of two columns read
    /// "a=b,c=d".
    /// </summary>
    string Col(string sql) { return string.Join(",", site.Table(sql).Rows.Cast<DataRow>().Select(r => string.Join("=", r.ItemArray))); }

    /// <summary>
    /// Each row is a flat list of header, value pairs. For every template header h, the cell is the
    /// element after h when h sits at an even index, and empty otherwise, so a value that equals a
    /// header name is never read as a key. Example: with the pairs 物料编号, P1, 物料名称, Steel, P1 and
    /// Steel land under those headers and every other column is blank. When del is true, the
    /// delete-first checkbox is ticked.
    /// </summary>
    Browser Import(Browser b, string types, bool del, params string[][] rows)
    {
        string[] head = Xl.Read(File.ReadAllBytes(Path.Combine(SiteFixture.Root, "web/template/" + types + "_template.xlsx")))[0];
        b.Get(site.Url + "quote/ImportData.aspx?types=" + types);
        Assert.Contains("../template/" + types + "_template.xlsx", b.Html);
        var set = new Dictionary<string, string>();
        if (del) set["ctl00$body$cb_del"] = "on";
        return b.PostFiles(set, "ctl00$body$Button1", Xl.File("ctl00$body$FileUpload1", Xl.Make(new[] { head }.Concat(rows.Select(r => head.Select(h => Array.IndexOf(r, h) % 2 == 0 ? r[Array.IndexOf(r, h) + 1] : "").ToArray())).ToArray())));
    }

    [Fact]
    public void J55_Import_suppliers_materials_and_prices_with_and_without_delete_first()
    {
        Browser b = Browser.Admin(site);
        // Seeding one existing supplier shows that a plain import keeps it and a delete-first
        // import replaces it.
        site.Scalar("delete from purchase_supply; insert into purchase_supply(supplycode,supplyname) values('S0','Old')");
        Assert.Contains("操作成功", Import(b, "supplylist", false, new[] { "商户编号VNR", "S1", "供应商名称", "One", "联系手机", "138" }).Html);
        Assert.Equal("S0=Old=,S1=One=138", Col("select supplycode, supplyname, isnull(mobile,'') from purchase_supply order by supplycode"));
        Import(b, "supplylist", true, new[] { "商户编号VNR", "S2", "供应商名称", "Two" });
        Assert.Equal("S2=Two", Col("select supplycode, supplyname from purchase_supply"));

        site.Scalar("delete from purchase_categories where iscat=0; insert into purchase_categories(catname,parentid,iscat,code) values('Other',0,0,'X0')");
        // The second row names a category that does not exist, so it is skipped, and P9 never
        // appears afterwards.
        Import(b, "productlist", false, new[] { "原料分类", "原材料", "物料编号", "P1", "物料名称", "Steel", "参考价格", "2.5" }, new[] { "原料分类", "无此分类", "物料编号", "P9", "物料名称", "Lost" });
        string id = site.Scalar("select id from purchase_categories where code='P1'").ToString();
        // Importing code P1 again updates that row in place: the id is unchanged, while the name,
        // including an apostrophe, and the currency are overwritten.
        Import(b, "productlist", false, new[] { "原料分类", "原材料", "物料编号", "P1", "物料名称", "Iron's", "货币", "USD" });
        Assert.Equal("Other=X0=,Iron's=P1=USD", Col("select catname, code, isnull(currency,'') from purchase_categories where iscat=0 order by id"));
        Assert.Equal(id, site.Scalar("select id from purchase_categories where code='P1'").ToString());
        // A non-numeric current stock ("na") is stored as 0, whereas a non-numeric price fails the
        // whole import (next step).
        Import(b, "productlist", true, new[] { "原料分类", "外购件", "物料编号", "P2", "物料名称", "Bolt", "当前库存", "na" });
        Assert.Equal("Bolt=P2=0", Col("select catname, code, cast(currentinstore as int) from purchase_categories where iscat=0"));
        // With delete ticked, an import that fails on a bad value leaves the old rows.
        Import(b, "productlist", true, new[] { "原料分类", "外购件", "物料编号", "P3", "物料名称", "Nut", "参考价格", "x" });
        // A supplier workbook with only two columns, posted with delete ticked, also leaves the
        // existing supplier rows as they were.
        b.Get(site.Url + "quote/ImportData.aspx?types=supplylist").PostFiles(new Dictionary<string, string> { { "ctl00$body$cb_del", "on" } }, "ctl00$body$Button1",
            Xl.File("ctl00$body$FileUpload1", Xl.Make(new[] { "商户编号VNR", "供应商名称" }, new[] { "S3", "Three" })));
        Assert.Equal("Bolt=P2", Col("select catname, code from purchase_categories where iscat=0"));
        Assert.Equal("S2=Two", Col("select supplycode, supplyname from purchase_supply"));

        string p2 = site.Scalar("select id from purchase_categories where code='P2'").ToString();
        site.Scalar("delete from purchase_supply_product; insert into purchase_supply_product(proid,scode) values(0,'OLD')");
        // The P9 row is dropped because no such item exists. The S9 row is kept even though no
        // supplier S9 exists, with an empty supplier name. The seeded OLD row stays because delete
        // is not ticked.
        Assert.Contains("导入成功", Import(b, "price", false, new[] { "物品编号", "P2", "供应商编号Vnr", "S2", "价格", "1.5", "货币", "RMB" },
            new[] { "物品编号", "P9", "供应商编号Vnr", "S2", "价格", "9" }, new[] { "物品编号", "P2", "供应商编号Vnr", "S9", "价格", "2" }).Html);
        Assert.Equal("OLD==0=,S2=Two=" + p2 + "=1.5,S9==" + p2 + "=2", Col("select scode, sname, proid, cast(price as float) from purchase_supply_product order by id"));
        // Delete-first leaves only the new S2 price; the failing "x" import after it must keep
        // that row.
        Assert.Contains("导入成功", Import(b, "price", true, new[] { "物品编号", "P2", "供应商编号Vnr", "S2", "价格", "3" }).Html);
        Import(b, "price", true, new[] { "物品编号", "P2", "供应商编号Vnr", "S2", "价格", "x" });
        Assert.Equal("S2=3", Col("select scode, cast(price as float) from purchase_supply_product"));
    }

    [Fact]
    public void J56_Export_six_types_as_xlsx_and_no_export_for_signed_out_visitors()
    {
        site.Scalar("insert into purchase_supply(supplycode,supplyname) values('SX','Export Co')");
        // Maps each export type to the text expected in its first two header cells, joined by "=".
        var first = new Dictionary<string, string> { { "supplylist", "ID=供应商名称" }, { "productlist", "物料分类=ProId" }, { "users", "UID=登录名" }, { "dept", "id=部门名称" }, { "cat", "一级分类=二级分类" }, { "price", "供应商编号Vnr=供应商名称" } };
        // Seeds a category with two subcategories and one material under it, so the category
        // export has rows and the material export must list J56P exactly once.
        site.Scalar(@"insert into purchase_categories(catname,parentid,iscat) values('J56C',0,1); declare @c int; set @c = SCOPE_IDENTITY();
insert into purchase_categories(catname,parentid,iscat) values('J56a',@c,1); insert into purchase_categories(catname,parentid,iscat) values('J56b',@c,1);
insert into purchase_categories(catname,parentid,iscat,code) values('J56m',@c,0,'J56P')");
        Browser b = Browser.Admin(site);
        foreach (var kv in first)
        {
            // Posting with no fields clicks export; the browser ends on a /temp/ URL whose body is
            // the workbook.
            b.Get(site.Url + "quote/export_data.aspx?types=" + kv.Key).Post(null, "ctl00$body$Button1");
            Assert.Contains("/temp/", b.Url);
            List<string[]> rows = Xl.Read(b.Bytes);
            Assert.Equal(kv.Value, rows[0][0] + "=" + rows[0][1]);
            if (kv.Key == "supplylist") Assert.Contains(rows, r => r.Contains("Export Co"));
            if (kv.Key == "users") Assert.Contains(rows, r => r.Contains("admin"));
            if (kv.Key == "productlist") Assert.Single(rows, r => r.Contains("J56P"));
        }
        // The false argument leaves the redirect unfollowed, so a signed-out visitor's response
        // points to the login page instead of a file.
        Assert.Contains("login.aspx", new Browser(site).Get(site.Url + "quote/export_data.aspx?types=dept", false).Location);
    }

    [Fact]
    public void J57_Uploads_to_disk_with_attachment_rows_and_base64_images()
    {
        Browser b = Browser.Admin(site);
        // Stored uploads go under a folder named for the current year and month.
        string month = "/uploads/" + DateTime.Now.ToString("yyyy-MM") + "/";
        b.Get(site.Url + "quote/ajax/_uploadFileToDisk.ashx").PostFiles(null, null, Xl.File("file", new byte[] { 1, 2 }, "a.txt"));
        // The disk upload handler returns the stored site-relative path in its "id" field.
        string path = Regex.Match(b.Html, @"""id"" : ""([^""]+)""").Groups[1].Value;
        Assert.StartsWith(month, path);
        Assert.Equal(new byte[] { 1, 2 }, File.ReadAllBytes(site.Site + path));
        // Files with a refused extension get an empty reply and are not stored.
        foreach (string refused in new[] { "a.exe", "a.p" })
        {
            b.PostFiles(null, null, Xl.File("file", new byte[] { 1 }, refused));
            Assert.Equal("", b.Html.Trim());
        }

        string guid = Guid.NewGuid().ToString();
        // The t=bom call stores the file, adds an attachments row under the guid and returns the
        // numeric row id with the uploader's display name. t=get lists the rows for the guid, and
        // t=del removes both the file and the row.
        b.Get(site.Url + "quote/ajax/_uploadFile.aspx?t=bom&guid=" + guid).PostFiles(null, null, Xl.File("file", new byte[] { 3 }, "b.pdf"));
        string id = Regex.Match(b.Html, @"""id"" : ""(\d+)""").Groups[1].Value;
        Assert.Contains("\"username\":\"管理员\"", b.Html);
        b.Get(site.Url + "quote/ajax/_uploadFile.aspx?t=get&guid=" + guid);
        Assert.Matches("\"id\":" + id + ",.*\"filename\":\"b.pdf\"", b.Html);
        path = Regex.Match(b.Html, @"""filepath"":""([^""]+)""").Groups[1].Value;
        Assert.True(File.Exists(site.Site + path));
        b.Get(site.Url + "quote/ajax/_uploadFile.aspx?t=del&id=" + id);
        Assert.False(File.Exists(site.Site + path));
        Assert.Equal(0L, Convert.ToInt64(site.Scalar("select count(*) from attachments where guid='" + guid + "'")));
        // A refused extension adds no attachments row.
        b.Get(site.Url + "quote/ajax/_uploadFile.aspx?t=bom&guid=" + guid).PostFiles(null, null, Xl.File("file", new byte[] { 3 }, "b.p"));
        Assert.Equal(0L, Convert.ToInt64(site.Scalar("select count(*) from attachments where guid='" + guid + "'")));

        foreach (string page in new[] { "save.aspx", "save_fm.aspx" })
        {
            // Both pages decode the base64 part of the data URL and write it as a .jpg named by a
            // 36-character GUID in the month folder. The reply is the site-relative path of that
            // file.
            b.PostTo(site.Url + "quote/ajax/" + page, new Dictionary<string, string> { { "base64", "data:image/jpeg;base64," + Convert.ToBase64String(new byte[] { 255, 216, 9 }) } });
            Assert.Matches("^" + month + "[0-9a-f-]{36}\\.jpg$", b.Html);
            Assert.Equal(new byte[] { 255, 216, 9 }, File.ReadAllBytes(site.Site + b.Html));
        }
    }

    [Fact]
    public void J58_Materials_by_ids_as_json()
    {
        // Three materials are inserted but only two ids are requested, so the third (MB) must not
        // appear in the JSON.
        string a = site.Scalar("insert into purchase_material(code,name,maker,unit) values('MA','Mat A','Mk','pcs'); select SCOPE_IDENTITY()").ToString();
        string c = site.Scalar("insert into purchase_material(code,name) values('MC','Mat C'); select SCOPE_IDENTITY()").ToString();
        site.Scalar("insert into purchase_material(code,name) values('MB','Mat B')");
        string json = Browser.Admin(site).Get(site.Url + "quote/ajax/GetMouldById.aspx?ids=" + a + "," + c).Html;
        Assert.Matches(@"^\[\{""mcode"":""MA"",""mname"":""Mat A"",.*""makername"":""Mk"",""unit"":""pcs"".*""mcode"":""MC"".*\]$", json);
        Assert.DoesNotContain("MB", json);
    }

    /// <summary>Runs in an ASP.NET domain hosted on a folder of its own (the site's web.config, bin).</summary>
    public class DropDownCall : MarshalByRefObject
    {
        /// <summary>
        /// Sets HttpContext.Current from a SimpleWorkerRequest so that TableToExcel2 can resolve
        /// "~/dd.xlsx" against this host's root folder, where the test then reads the file.
        /// </summary>
        public void Run()
        {
            System.Web.HttpContext.Current = new System.Web.HttpContext(new System.Web.Hosting.SimpleWorkerRequest("x.aspx", "", TextWriter.Null));
            DataTable t = new DataTable();
            t.Columns.Add("a");
            t.Rows.Add("v1");
            helpdesk.helpdesk.Export_Data.TableToExcel2(t, "~/dd.xlsx", "S");
        }
    }

    [Fact]
    public void J59_TableToExcel2_writes_drop_down_lists_of_categories_units_currencies_and_ship_methods()
    {
        // A subcategory under parent 1 must appear only in the second column's list, never in the
        // first.
        site.Scalar("insert into purchase_categories(catname,parentid,iscat) values('Sub A',1,1)");
        string dir = Path.Combine(site.Dir, "dd"), bin = Path.GetDirectoryName(typeof(DropDownCall).Assembly.Location);
        // The host folder links bin to the test assembly's folder and copies the site's
        // web.config, so the ASP.NET host loads both.
        site.Bash("-c \"mkdir -p '" + dir + "' && ln -sfn '" + bin + "' '" + dir + "/bin' && cp '" + site.Site + "/web.config' '" + dir + "/'\"");
        ((DropDownCall)System.Web.Hosting.ApplicationHost.CreateApplicationHost(typeof(DropDownCall), "/", dir)).Run();
        // Row 0 holds the headers, so the single data value is in row 1.
        ISheet s = new XSSFWorkbook(Path.Combine(dir, "dd.xlsx")).GetSheet("S");
        Assert.Equal("v1", s.GetRow(1).GetCell(0).StringCellValue);
        // Keys each validation by the first column of its first region. The value is its explicit
        // list, or its Formula1 when the list is given as a formula.
        var lists = s.GetDataValidations().ToDictionary(v => v.Regions.CellRangeAddresses[0].FirstColumn, v => string.Join(",", v.ValidationConstraint.ExplicitListValues ?? new[] { v.ValidationConstraint.Formula1 }));
        Func<int, string[]> l = c => lists[c].Split(',');
        Assert.Contains("外购件", l(0));
        Assert.DoesNotContain("Sub A", l(0));
        Assert.Contains("Sub A", l(1));
        Assert.Contains("kg", l(6));
        Assert.Contains("USD", l(8));
        Assert.Contains("空运", l(11));
    }
}
