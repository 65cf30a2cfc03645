/*
 * Exercises the admin database tool and the Excel template, import, export and query pages. Each
 * test drives a scripted Browser against the shared site fixture and checks the results in the
 * database and in .xlsx files. Xl builds one-sheet workbooks with NPOI to upload, and reads
 * workbooks back as rows of cell text, so header and data rows can be compared with string arrays.
 * All tests share the site and its database, so each test seeds the rows it asserts on. Mapping
 * replaces any template for a table before an import or export runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

/// <summary>.xlsx made and read by the tests.</summary>
static class Xl
{
    /// <summary>
    /// Builds one sheet named Sheet1 in which row r, cell c holds rows[r][c] as a string cell.
    /// Ragged rows are allowed, because each row gets only as many cells as it has entries. The
    /// returned bytes are a whole workbook, ready to post as an upload.
    /// </summary>
    public static byte[] Make(params string[][] rows)
    {
        XSSFWorkbook book = new XSSFWorkbook();
        ISheet s = book.CreateSheet("Sheet1");
        for (int r = 0; r < rows.Length; r++)
        {
            IRow row = s.CreateRow(r);
            for (int c = 0; c < rows[r].Length; c++) row.CreateCell(c).SetCellValue(rows[r][c]);
        }
        // Write fills the memory stream, and ToArray copies all of its content whatever the stream
        // position.
        MemoryStream ms = new MemoryStream();
        book.Write(ms);
        return ms.ToArray();
    }

    /// <summary>
    /// Reads only the first sheet. LastRowNum is zero-based, hence the inclusive bound. A missing
    /// row becomes an empty array, so list index r stays equal to sheet row r. Cells come from the
    /// row's Cells collection, which holds only existing cells, so blank cells inside a row close
    /// up.
    /// </summary>
    public static List<string[]> Read(byte[] data)
    {
        ISheet s = new XSSFWorkbook(new MemoryStream(data)).GetSheetAt(0);
        List<string[]> rows = new List<string[]>();
        for (int r = 0; r <= s.LastRowNum; r++)
            rows.Add(s.GetRow(r) == null ? new string[0] : s.GetRow(r).Cells.Select(c => c.ToString()).ToArray());
        return rows;
    }

    /// <summary>
    /// Wraps one upload as field name to (file name, content), the shape PostFiles takes. The
    /// default name ends in .xlsx; the import test overrides it to reach the refused path.
    /// </summary>
    public static Dictionary<string, Tuple<string, byte[]>> File(string field, byte[] data, string name = "a.xlsx")
    {
        return new Dictionary<string, Tuple<string, byte[]>> { { field, Tuple.Create(name, data) } };
    }
}

[Collection("site")]
public class ExcelTests
{
    readonly SiteFixture site;
    /// <summary>
    /// Makes sure the site's temp folder exists before a test writes into it or the db tool clears
    /// it.
    /// </summary>
    public ExcelTests(SiteFixture s) { site = s; Directory.CreateDirectory(Path.Combine(site.Site, "temp")); }

    /// <summary>
    /// Converts the scalar result to long, so count assertions compare with long literals.
    /// </summary>
    long N(string sql) { return Convert.ToInt64(site.Scalar(sql)); }

    [Fact]
    public void J15_Db_tool_clears_temp_backs_up_truncates_and_installs()
    {
        // A file planted in temp shows that the clear button really removes content.
        string temp = Path.Combine(site.Site, "temp", "old.txt");
        System.IO.File.WriteAllText(temp, "x");
        Browser b = Browser.Admin(site).Get(site.Url + "admin/db_tool.aspx");
        Assert.Contains("操作成功", b.Post(null, "ctl00$ContentPlaceHolder1$btn_clear").Html);
        Assert.False(System.IO.File.Exists(temp));

        Assert.Contains("dbback文件夹", b.Post(null, "ctl00$ContentPlaceHolder1$btn_back").Html);
        // Backup must leave exactly one .bak file in dbback. Single fails on none or several, and
        // the length check rules out an empty file.
        Assert.True(new FileInfo(Directory.GetFiles(Path.Combine(site.Site, "dbback"), "*.bak").Single()).Length > 0);

        // The seeded supplier row shows that truncate empties data tables, while the next
        // assertion shows the admin account survives it.
        site.Scalar("insert into purchase_supply(supplycode) values('T1')");
        b.Post(null, "ctl00$ContentPlaceHolder1$btn_del");
        Assert.Equal(0, N("select count(*) from purchase_supply"));
        Assert.Equal(1, N("select count(*) from users_users where username='admin'"));

        // Drops every view and user table so that install starts from an empty database. Ordering
        // by type descending puts views (V) before tables (U). Trim is needed because the type
        // value comes back padded with a space.
        foreach (System.Data.DataRow r in site.Table("select name, type from sysobjects where type in ('U','V') order by type desc").Rows)
            site.Scalar("drop " + (r[1].ToString().Trim() == "V" ? "view " : "table ") + r[0]);
        Assert.Equal(0, N("select count(*) from sysobjects where type='U'"));
        Assert.Contains("操作成功", b.Post(null, "ctl00$ContentPlaceHolder1$btn_install").Html);
        Assert.Equal(1, N("select count(*) from users_users where username='admin'"));
        // Install must recreate the admin user and exactly four views.
        Assert.Equal(4, N("select count(*) from sysobjects where type='V'"));
    }

    [Fact]
    public void J18_J19_Template_for_a_table_and_its_column_mapping()
    {
        // The tick count makes the name unique, so a repeat run does not find an earlier template.
        string name = "tpl" + DateTime.Now.Ticks;
        Browser b = Browser.Admin(site).Get(site.Url + "admin/ExcelTemplate.aspx");
        Assert.Contains(">purchase_maker</option>", b.Html);
        b.Post(new Dictionary<string, string> { { "ctl00$ContentPlaceHolder1$txt_excelname", name }, { "ctl00$ContentPlaceHolder1$ddl_tblname", "purchase_maker" } }, "ctl00$ContentPlaceHolder1$txt_add");
        Assert.Contains(name, b.Html);
        // The id is found by name and table, with the name passed as a parameter. It is then used
        // for the detail page and for the cleanup checks.
        object id = site.Scalar("select id from excelTemplate where excelname=@n and tblname='purchase_maker'", new System.Data.SqlClient.SqlParameter("@n", name));

        b.Get(site.Url + "admin/exceltemplate_detail.aspx?id=" + id);
        // cols collects column names from spans whose id contains _name. pre collects each grid
        // row's control prefix (ending in $) from the colexcelname inputs, so pre[i] addresses the
        // row of cols[i]. Here pre[1] is the code row and pre[2] the name row.
        string[] cols = Regex.Matches(b.Html, @"_name[^""]*"">([^<]*)</span>").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
        string[] pre = Regex.Matches(b.Html, @"name=""([^""]*\$)colexcelname""").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
        Assert.Equal(new[] { "id", "code", "name", "fullname", "note", "adddate" }, cols);
        // Gives name order 1 and code order 2, so the saved template file must list the name
        // header before the code header, as the read-back below checks.
        var set = new Dictionary<string, string> { { pre[1] + "colexcelname", "编号" }, { pre[1] + "orderid", "2" }, { pre[1] + "txt_isuse", "1" }, { pre[2] + "colexcelname", "名称" }, { pre[2] + "orderid", "1" }, { pre[2] + "txt_isuse", "1" } };
        b.Post(set, "ctl00$body$btn_save");
        Assert.Equal("编号", site.Scalar("select colexcelname from excelTemplate_Detail where excelid=" + id + " and coldbname='code'"));
        // Saving writes template/<name>.xlsx, whose first row holds the used headers sorted by
        // orderid.
        Assert.Equal(new[] { "名称", "编号" }, Xl.Read(System.IO.File.ReadAllBytes(Path.Combine(site.Site, "template", name + ".xlsx")))[0]);
        Assert.Contains("value=\"编号\"", b.Html);

        // Button1 on the detail page removes this template's mapping rows, as the zero count
        // confirms.
        Assert.Contains("删除成功", b.Post(null, "ctl00$body$Button1").Html);
        Assert.Equal(0, N("select count(*) from excelTemplate_Detail where excelid=" + id));
    }

    /// <summary>
    /// Replaces any template for tbl with one named tbl_x that maps code and name, with name
    /// ordered first (1) and code second (2). tbl is spliced into the SQL text as given.
    /// </summary>
    void Mapping(string tbl)
    {
        site.Scalar("delete from excelTemplate_Detail where excelid in (select id from excelTemplate where tblname='" + tbl + "'); delete from excelTemplate where tblname='" + tbl + "'");
        object id = site.Scalar("insert into excelTemplate(excelname,tblname) values('" + tbl + "_x','" + tbl + "'); select SCOPE_IDENTITY()");
        site.Scalar("insert into excelTemplate_Detail(excelid,coldbname,colexcelname,orderid) values(" + id + ",'code','编号',2); insert into excelTemplate_Detail(excelid,coldbname,colexcelname,orderid) values(" + id + ",'name','名称',1)");
    }

    [Fact]
    public void J20_Import_inserts_new_rows_and_updates_by_key_with_and_without_truncate()
    {
        Mapping("purchase_maker");
        site.Scalar("delete from purchase_maker; insert into purchase_maker(code,name) values('M1','old'); insert into purchase_maker(code,name) values('M9','keep')");
        // The query string names the table's key column (code) and its sheet header. The header is
        // escaped because it is not ASCII.
        Browser b = Browser.Admin(site).Get(site.Url + "admin/ExcelImport.aspx?tbl=purchase_maker&dbkey=code&excelkey=" + Uri.EscapeDataString("编号"));
        Assert.Contains("../template/purchase_maker_x.xlsx", b.Html);
        byte[] x = Xl.Make(new[] { "编号", "名称" }, new[] { "M1", "new" }, new[] { "M2", "two" });
        // The same workbook under a .txt name must not import, so the page checks the file
        // extension.
        Assert.DoesNotContain("导入成功", b.PostFiles(null, "ctl00$body$Button1", Xl.File("ctl00$body$FileUpload1", x, "a.txt")).Html);
        Assert.Contains("导入成功", b.PostFiles(null, "ctl00$body$Button1", Xl.File("ctl00$body$FileUpload1", x)).Html);
        // M1 is updated by key, M2 is inserted and M9 is untouched because it is not in the sheet.
        Assert.Equal("M1=new,M2=two,M9=keep", Makers());

        var del = new Dictionary<string, string> { { "ctl00$body$cb_del", "on" } };
        // With the truncate box ticked, a sheet headed by database names instead of the mapped
        // headers must leave the table exactly as it was.
        b.PostFiles(del, "ctl00$body$Button1", Xl.File("ctl00$body$FileUpload1", Xl.Make(new[] { "code", "name" }, new[] { "M3", "three" })));
        Assert.Equal("M1=new,M2=two,M9=keep", Makers());
        // A valid sheet with truncate ticked replaces the whole table, so M9 disappears.
        b.PostFiles(del, "ctl00$body$Button1", Xl.File("ctl00$body$FileUpload1", x));
        Assert.Equal("M1=new,M2=two", Makers());

        // The doubled quote is SQL escaping, so the stored name holds angle brackets and one
        // single quote. The link must show them HTML-encoded.
        site.Scalar("update excelTemplate set excelname='a<b>''c' where tblname='purchase_maker'");
        Assert.Contains("href='../template/a&lt;b&gt;&#39;c.xlsx'", b.Get(b.Url).Html);
    }

    /// <summary>
    /// Returns the table as code=name pairs in code order, joined by commas, which is easy to
    /// compare as one string.
    /// </summary>
    string Makers()
    {
        return string.Join(",", site.Table("select code, name from purchase_maker order by code").Rows.Cast<System.Data.DataRow>().Select(r => r[0] + "=" + r[1]));
    }

    [Fact]
    public void J21_Export_gives_the_mapped_columns_as_xlsx()
    {
        Mapping("purchase_maker");
        site.Scalar("delete from purchase_maker; insert into purchase_maker(code,name,note) values('E1','Export one','n')");
        Browser b = Browser.Admin(site).Get(site.Url + "admin/ExcelTemplate_Export.aspx?tbl=purchase_maker");
        b.Post(null, "ctl00$body$Button1");
        // Export ends at a URL inside temp, and b.Bytes then holds the downloaded workbook.
        Assert.Contains("/temp/", b.Url);
        List<string[]> rows = Xl.Read(b.Bytes);
        // Only mapped columns appear, in mapping order, so the note column is left out.
        Assert.Equal(new[] { "名称", "编号" }, rows[0]);
        Assert.Equal(new[] { "Export one", "E1" }, rows[1]);
    }

    [Fact]
    public void J22_Query_finds_boms_and_quotes_with_total_and_paging()
    {
        // 21 matching boms are one more than a page of 20, so a second page with one row must
        // exist.
        for (int i = 0; i < 21; i++)
            site.Scalar("insert into purchase_bom(productcode,productname,designname,customercode,customername) values('QP" + i + "','Pump','Des','C7','Cust Seven')");
        object bom = site.Scalar("insert into purchase_bom(productcode,productname,designname) values('QZ1','Valve','Zhang'); select SCOPE_IDENTITY()");
        site.Scalar("insert into purchase_quote(bomid,quotecode,quotename,sellname) values(" + bom + ",'QT-1','Valve offer','Li')");
        Browser b = Browser.Admin(site).Get(site.Url + "admin/Query.aspx");
        string p = "ctl00$ContentPlaceHolder1$";
        // Sell name belongs to the quote and design name to its bom, so a hit needs both records
        // joined.
        b.Post(new Dictionary<string, string> { { p + "sellname", "Li" }, { p + "designname", "Zhang" } }, p + "btn_search");
        Assert.Contains("QT-1", b.Html);
        Assert.Matches(@"lbl_total"">1<", b.Html);

        // Earlier criteria are blanked explicitly because the form keeps posted values. Product
        // code and customer name match by substring ("QP", "Seven").
        b.Post(new Dictionary<string, string> { { p + "sellname", "" }, { p + "designname", "" }, { p + "productcode", "QP" }, { p + "customername", "Seven" } }, p + "btn_search");
        Assert.Matches(@"lbl_total"">21<", b.Html);
        Assert.Equal(20, Regex.Matches(b.Html, ">QP\\d+<").Count);
        // Pulls the pager's postback target from the page in either encoding, quoted with &#39; or
        // with plain quotes. The first group that matched gives the name.
        b.Post(null, "__doPostBack:" + Regex.Match(b.Html, @"__doPostBack\(&#39;([^&]*DataPager1[^&]*)&#39;|__doPostBack\('([^']*DataPager1[^']*)'").Groups.Cast<Group>().Skip(1).First(g => g.Success).Value);
        Assert.Single(Regex.Matches(b.Html, ">QP\\d+<"));
    }
}
