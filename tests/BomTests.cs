/*
 * Covers the bill-of-materials pages: the add/edit form and its ajax save handler, copying to a
 * new revision, list search and delete, workbook import, the JSON picker, approval submission with
 * its mail, and quote history. BOMs are created the way the page's script does, by posting obj1
 * (form fields) and obj2 (item rows) as JSON through Save. Form supplies obj1, and Add fills in
 * code, name, revision and category. Codes from Code keep each test's BOMs apart in the shared
 * database.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NPOI.XSSF.UserModel;
using Xunit;

[Collection("site")]
public class BomTests
{
    readonly SiteFixture site;
    public BomTests(SiteFixture site) { this.site = site; }

    object S(string sql, object p) { return site.Scalar(sql, new SqlParameter("@p", p)); }
    /// <summary>
    /// Appends six hex digits of a new Guid, as in J39-3f2a9c, so codes from different tests and
    /// runs are unlikely to clash.
    /// </summary>
    static string Code(string job) { return job + "-" + Guid.NewGuid().ToString("N").Substring(0, 6); }

    /// <summary>The form's fields as the page's script sends them (obj1).</summary>
    static Dictionary<string, string> Form(Browser b, string url)
    {
        return b.Get(url).Fields().Where(f => f.Key.StartsWith("ctl00$body$")).ToDictionary(f => f.Key, f => f.Value);
    }

    static string Save(Browser b, string t, Dictionary<string, string> obj1, string id, params string[] items)
    {
        // Every item row carries quantity 2, unit pcs and a name of N plus its code, which is why
        // later checks expect NM1 or "F1 NF1 2 pcs".
        var rows = items.Select(m => new { bomid = "$$$", mcode = m, mname = "N" + m, num = "2", kg = "", unit = "pcs" });
        // The response body is the handler's answer: the BOM id on success, or -9 when the product
        // code and revision already exist.
        return b.PostTo("/quote/ajax/Bom_New_Add_Handler.ashx?t=" + t, new Dictionary<string, string> {
            { "obj1", JsonConvert.SerializeObject(obj1) }, { "obj2", JsonConvert.SerializeObject(rows) }, { "id", id } }).Html;
    }

    string Add(Browser b, string code, string rev, params string[] items)
    {
        var o = Form(b, "/quote/bom_addedit.aspx");
        o["ctl00$body$productcode"] = code;
        o["ctl00$body$productname"] = "Name " + code;
        o["ctl00$body$revision"] = rev;
        // The lowest id among bom categories is used, so the stored category name can be checked
        // against the same query.
        o["ctl00$body$catid"] = site.Scalar("select min(id) from category where types='bom'").ToString();
        return Save(b, "add", o, "", items);
    }

    [Fact]
    public void J39_Form_adds_bom_with_items_refuses_same_code_and_revision_and_edit_replaces_items()
    {
        Browser b = Browser.Admin(site);
        string code = Code("J39"), id = Add(b, code, "1", "M1", "M2", "M3");
        Assert.Equal(3, (int)S("select count(*) from purchase_bom_items where bomid=@p", int.Parse(id)));
        Assert.Equal(site.Scalar("select catname from category where id=(select min(id) from category where types='bom')"), S("select catname from purchase_bom where id=@p", int.Parse(id)));
        Assert.Equal(1, (int)S("select count(*) from purchase_logs where actionCat='bom' and keyid=@p", id));
        // The same code and revision again is refused with -9 instead of an id.
        Assert.Equal("-9", Add(b, code, "1", "X"));

        var o = Form(b, "/quote/bom_addedit.aspx?id=" + id);
        Assert.Equal(code, o["ctl00$body$productcode"]);
        // An edit needs the id both inside obj1 and as the separate id field.
        o["id"] = id;
        o["ctl00$body$productname"] = "Renamed";
        // An edit returns the same id and replaces the item list, so only M9 comes back from
        // getchild.
        Assert.Equal(id, Save(b, "edit", o, id, "M9"));
        JArray rows = JArray.Parse(b.Get("/quote/bom_addedit.aspx?t=getchild&id=" + id).Html);
        Assert.Equal("M9", (string)rows.Single()["mcode"]);
        Assert.Equal("Renamed", S("select productname from purchase_bom where id=@p", int.Parse(id)));

        // Revision 2 now exists for the code, so moving the first BOM to revision 2 collides and
        // gets -9.
        Add(b, code, "2");
        o["ctl00$body$revision"] = "2";
        Assert.Equal("-9", Save(b, "edit", o, id, "M8"));
    }

    [Fact]
    public void J40_Copy_makes_new_revision_with_items_and_refuses_existing_one()
    {
        Browser b = Browser.Admin(site);
        string code = Code("J40"), id = Add(b, code, "1", "A", "B");
        // bom_fz answers with the new BOM's id; a second copy to an existing revision answers -1.
        string nid = b.Get("/quote/ajax/bom_fz.aspx?bomid=" + id + "&revision=2").Html;
        Assert.Equal(code, S("select productcode from purchase_bom where id=@p and revision=2", int.Parse(nid)));
        Assert.Equal("A,B", string.Join(",", site.Table("select mcode from purchase_bom_items where bomid=" + int.Parse(nid) + " order by mcode").Rows.Cast<System.Data.DataRow>().Select(r => r[0])));
        Assert.Equal("-1", b.Get("/quote/ajax/bom_fz.aspx?bomid=" + id + "&revision=2").Html);
    }

    [Fact]
    public void J38_List_searches_and_deletes_boms_with_items()
    {
        Browser b = Browser.Admin(site);
        string c1 = Code("J38"), c2 = Code("J38"), id1 = Add(b, c1, "1", "A"), id2 = Add(b, c2, "1", "B");
        b.Get("/quote/bom_list.aspx").Post(new Dictionary<string, string> { { "ctl00$body$txt_productcode", c1 } }, "ctl00$body$lb_search");
        Assert.Contains(c1, b.Html);
        Assert.DoesNotContain(c2, b.Html);
        b.Post(new Dictionary<string, string> { { "ctl00$body$txt_productcode", "" }, { "ctl00$body$txt_id", id2 } }, "ctl00$body$lb_search");
        Assert.Contains(c2, b.Html);
        Assert.DoesNotContain(c1, b.Html);

        // One delete request takes a comma list of ids and removes the items along with the BOMs.
        b.Get("/quote/bom_list.aspx?t=del&ids=" + id1 + "," + id2);
        Assert.Equal(0, (int)site.Scalar("select count(*) from purchase_bom where id in (@a,@b)", new SqlParameter("@a", int.Parse(id1)), new SqlParameter("@b", int.Parse(id2))));
        Assert.Equal(0, (int)site.Scalar("select count(*) from purchase_bom_items where bomid in (@a,@b)", new SqlParameter("@a", int.Parse(id1)), new SqlParameter("@b", int.Parse(id2))));
    }

    [Fact]
    public void J41_Items_imported_from_workbook_add_unknown_materials()
    {
        Browser b = Browser.Admin(site);
        string id = Add(b, Code("J41"), "1", "F1"), known = Code("K"), unknown = Code("U");
        site.Scalar("insert into purchase_categories(catname,code,iscat) values('Known part',@p,0)", new SqlParameter("@p", known));
        var wb = new XSSFWorkbook();
        var sh = wb.CreateSheet("bom");
        string[][] cells = { new[] { "level", "find number", "quantity", "reference designator", "item", "revision", "description", "uom", "mpn", "manufacturer" },
            new[] { "1", "10", "4", "R1", known, "A", "", "EA", "MP1", "Acme" }, new[] { "1", "20", "2", "C1", unknown, "", "New part", "EA", "MP2", "Acme" } };
        // Empty strings are skipped, so the known row has no description cell and the unknown row
        // no revision cell.
        for (int r = 0; r < cells.Length; r++) { var row = sh.CreateRow(r); for (int c = 0; c < cells[r].Length; c++) if (cells[r][c] != "") row.CreateCell(c).SetCellValue(cells[r][c]); }
        var ms = new MemoryStream();
        wb.Write(ms);
        byte[] x = ms.ToArray();

        b.Get("/quote/import_bom.aspx?bid=" + id);
        // The same xlsx bytes under an .xls name are refused, so the extension check goes by file
        // name.
        b.PostFiles(null, "ctl00$body$btn_upload", new Dictionary<string, Tuple<string, byte[]>> { { "ctl00$body$f", Tuple.Create("bom.xls", x) } });
        Assert.Contains("上传文件扩展必须是(xlsx)文件", b.Html);
        b.PostFiles(null, "ctl00$body$btn_upload", new Dictionary<string, Tuple<string, byte[]>> { { "ctl00$body$f", Tuple.Create("bom.xlsx", x) } });
        Assert.Contains("Known part", b.Html);
        QuoteTests.Follow(b, "query_supply_by_code.aspx?mid=", "价格说明");
        Assert.Contains("New part", b.Html);
        // Importing the previewed rows creates the unknown material, with its description as name,
        // and links back to the BOM form.
        b.Post(null, "ctl00$body$btn_import");
        Assert.Contains("bom_addedit.aspx?id=" + id, b.Html);
        Assert.Equal("New part", S("select catname from purchase_categories where code=@p", unknown));
        // Each row is flattened to code, name, quantity, unit and maker. The existing F1 row has
        // no maker, hence its trailing space. Imported rows take their name from the catalogue or
        // the description, and their quantity, uom and manufacturer from the sheet.
        var rows = JArray.Parse(b.Get("/quote/bom_addedit.aspx?t=getchild&id=" + id).Html).Select(r => r["mcode"] + " " + r["mname"] + " " + r["num"] + " " + r["unit"] + " " + r["maker"]);
        Assert.Equal(new[] { "F1 NF1 2 pcs ", known + " Known part 4 EA Acme", unknown + " New part 2 EA Acme" }, rows);
        // Copying after the import must carry all three items to the new revision.
        string nid = b.Get("/quote/ajax/bom_fz.aspx?bomid=" + id + "&revision=2").Html;
        Assert.Equal(3, (int)S("select count(*) from purchase_bom_items where bomid=@p", int.Parse(nid)));
        b.Get("/quote/bom_list.aspx?t=del&ids=" + id + "," + nid);
        Assert.Equal(0, (int)S("select count(*) from purchase_bom_items where mcode=@p", known));
    }

    [Fact]
    public void J42_Picker_pages_boms_matching_the_key_as_json()
    {
        Browser b = Browser.Admin(site);
        string code = Code("J42"), id1 = Add(b, code, "1"), id2 = Add(b, code, "2");
        // Two revisions share the code. With limit=1, page=1 and id descending, count reports
        // both, but data holds only the newer id2.
        JObject j = JObject.Parse(b.Get("/quote/Pop_Bom.aspx?t=get&page=1&limit=1&key=" + code + "&field=id&order=desc").Html);
        Assert.Equal(0, (int)j["code"]);
        Assert.Equal(2, (int)j["count"]);
        Assert.Equal(id2, (string)j["data"].Single()["id"]);
        Assert.Equal(code, (string)j["data"][0]["code"]);
    }

    [Fact]
    public void J43_Submit_without_approvers_approves_the_bom()
    {
        Browser b = Browser.Admin(site);
        string id = Add(b, Code("J43"), "1");
        // With no approver chosen, the unfollowed redirect goes back to the list, and the BOM is
        // left with isdraft 0, auditstatus 1 and waituid 0.
        b.Get("/quote/NextStep.aspx?id=" + id).Post(null, "ctl00$body$btn_submit", false);
        Assert.EndsWith("/quote/bom_list.aspx", b.Location);
        Assert.Equal("0 1 0", Row("select isdraft, auditstatus, waituid from purchase_bom where id=" + int.Parse(id)));
    }

    [Fact]
    public void J39_Spec_and_note_come_back_unchanged_after_two_saves()
    {
        Browser b = Browser.Admin(site);
        string id = Add(b, Code("N"), "1");
        site.Scalar("update purchase_bom set spec='S1', note='N1' where id=" + int.Parse(id));
        // Each pass reloads the form and saves it unchanged; spec and note must survive both round
        // trips.
        for (int i = 0; i < 2; i++) { var o = Form(b, "/quote/bom_addedit.aspx?id=" + id); o["id"] = id; Save(b, "edit", o, id); }
        Assert.Equal("S1 N1", Row("select spec, note from purchase_bom where id=" + int.Parse(id)));
    }

    /// <summary>
    /// Joins the first row's values with spaces, as in "0 1 0".
    /// </summary>
    string Row(string sql) { return string.Join(" ", site.Table(sql).Rows[0].ItemArray); }

    int User(string name, string role)
    {
        object uid = site.Scalar("insert into users_users(username,password,displayname,email,department) values(@p,@w,@p,@p+'@example.com','QA'); select SCOPE_IDENTITY()",
            new SqlParameter("@p", name), new SqlParameter("@w", UsersHelper.Hash("pw")));
        site.Scalar("insert into users_usersinroles(uid,rolename) values(@p,@r)", new SqlParameter("@p", Convert.ToInt32(uid)), new SqlParameter("@r", role));
        return Convert.ToInt32(uid);
    }

    void SendMail(string v)
    {
        site.Config("issendmail", v);
    }

    [Fact]
    public void J43_J44_Submit_to_approvers_waits_on_the_first_who_is_mailed_and_sees_it_waiting()
    {
        // Dashes are removed, so Code("a1") yields a name like a13f2a9c.
        string u1 = Code("a1").Replace("-", ""), u2 = Code("a2").Replace("-", ""), code = Code("J43");
        int uid1 = User(u1, "bom1"), uid2 = User(u2, "bom2");
        SendMail("1");
        try
        {
            Browser b = Browser.Admin(site);
            string id = Add(b, code, "1", "M1");
            // Markup in the product name checks that the mail escapes it.
            S("update purchase_bom set productname='P<i>&' where id=@p", int.Parse(id));
            // Mails already sent are counted, so exactly one new mail can be picked out after
            // submitting.
            int mails = site.Mails().Length;
            b.Get("/quote/NextStep.aspx?id=" + id).Post(new Dictionary<string, string> { { "ctl00$body$ddl_audit1", uid1.ToString() }, { "ctl00$body$ddl_audit2", uid2.ToString() } }, "ctl00$body$btn_submit", false);
            Assert.EndsWith("/quote/bom_list.aspx", b.Location);
            // Waiting falls to the first approver, whose username fills waitname and audit1name
            // because User stores it as display name. The second approver is stored and the status
            // stays 0.
            Assert.Equal(uid1 + " " + u1 + " " + u1 + " " + uid2 + " 0", Row("select waituid, waitname, audit1name, audit2uid, auditstatus from purchase_bom where id=" + int.Parse(id)));
            string mail = site.Mails().Skip(mails).Single();
            Assert.Contains("X-Stub-To: " + u1 + "@example.com", mail);
            // The body is the text after the first blank line, stripped of whitespace,
            // Base64-decoded and read as UTF-8.
            string body = Encoding.UTF8.GetString(Convert.FromBase64String(Regex.Replace(Regex.Split(mail, "\r?\n\r?\n", RegexOptions.None)[1], @"\s", "")));
            Assert.Contains(code, body);
            Assert.Contains("P&lt;i&gt;&amp;", body);
            Assert.Contains("<td>M1</td><td>NM1</td><td>2.0000</td><td>pcs</td>", body);

            string qc = Code("Q");
            // A quote waiting on the same approver lets the list's type switch be checked: BOMs
            // show by default, and quotes only after ddl_types is set to quote.
            site.Scalar("insert into purchase_quote(quotecode,revision,isdraft,auditstatus,waituid) values(@p,1,0,0,@u)", new SqlParameter("@p", qc), new SqlParameter("@u", uid1));
            Browser a = new Browser(site).Login(u1, "pw").Get("/quote/Auditing_List.aspx");
            Assert.Contains(code, a.Html);
            Assert.DoesNotContain(qc, a.Html);
            a.Post(new Dictionary<string, string> { { "ctl00$body$ddl_types", "quote" } }, "__doPostBack:ctl00$body$ddl_types");
            Assert.Contains(qc, a.Html);
            Assert.DoesNotContain(code, a.Html);
            // The second approver sees nothing while the BOM waits on the first.
            Assert.DoesNotContain(code, new Browser(site).Login(u2, "pw").Get("/quote/Auditing_List.aspx").Html);
        }
        finally { SendMail("0"); }
    }

    [Fact]
    public void J51_Bom_quote_history_lists_the_quotes_of_the_bom()
    {
        Browser b = Browser.Admin(site);
        string id = Add(b, Code("J51"), "1"), q1 = Code("Q"), q2 = Code("Q");
        // Only q1 is tied to this BOM; q2 has bomid 0 and must stay off the history page.
        site.Scalar("insert into purchase_quote(quotecode,revision,bomid,price) values(@p,1,@b,12.5); insert into purchase_quote(quotecode,revision,bomid) values(@q,1,0)",
            new SqlParameter("@p", q1), new SqlParameter("@q", q2), new SqlParameter("@b", int.Parse(id)));
        b.Get("/quote/bom_quote_history.aspx?id=" + id);
        Assert.Contains(q1, b.Html);
        Assert.DoesNotContain(q2, b.Html);
    }
}
