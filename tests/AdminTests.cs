/*
 * Exercises the profile page, site settings, user list and user form, avatars, departments, roles
 * and the deny redirect. Users are seeded directly with AddUser, and results are read back from
 * the database with Col or site.Scalar rather than taken from the page. Tests that change
 * web.config settings restore them in finally blocks or call Settle, so the next test meets a
 * running site with default settings.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

[Collection("site")]
public class AdminTests
{
    readonly SiteFixture site;
    public AdminTests(SiteFixture site) { this.site = site; }
    /// <summary>
    /// These are WebForms name prefixes for controls inside master-page content areas. The list
    /// pages use the ContentPlaceHolder1 area and the user form the body area, so posted field
    /// names must carry the matching prefix.
    /// </summary>
    const string C = "ctl00$ContentPlaceHolder1$", B = "ctl00$body$";

    /// <summary>
    /// Inserts an enabled user, using the name as display name too, and returns the new uid.
    /// SCOPE_IDENTITY comes back as a decimal, hence the conversion.
    /// </summary>
    int AddUser(string name, string pwd, string email = "", string tel = "", string dept = "")
    {
        return System.Convert.ToInt32(site.Scalar("insert into users_users(username,password,displayname,email,tel,department,isenable) values(@n,@p,@n,@e,@t,@d,1); select SCOPE_IDENTITY()",
            new SqlParameter("@n", name), new SqlParameter("@p", UsersHelper.Hash(pwd)), new SqlParameter("@e", email), new SqlParameter("@t", tel), new SqlParameter("@d", dept)));
    }

    // A changed web.config restarts the site: wait until the new one answers.
    void Settle() { site.Config(null, null); }

    /// <summary>
    /// Reads one column of one user; the tests rely on the result being null once the row is
    /// deleted.
    /// </summary>
    object Col(string col, int uid) { return site.Scalar("select " + col + " from users_users where uid=" + uid); }

    [Fact]
    public void J4_MyProfile_shows_and_saves_own_record_password_only_when_typed()
    {
        int uid = AddUser("j4user", "old1", "j4@example.com");
        Browser b = new Browser(site).Login("j4user", "old1").Get("MyProfile.aspx");
        Assert.Contains("j4@example.com", b.Html);
        // An empty password field must leave the stored hash untouched while the display name is
        // saved.
        b.Post(new Dictionary<string, string> { { "txt_displayname", "J4 New" }, { "password", "" } }, "submit");
        Assert.Contains("更新成功", b.Html);
        Assert.Equal("J4 New", Col("displayname", uid));
        Assert.Equal(UsersHelper.Hash("old1"), Col("password", uid));
        // Posts again from the page the first save returned, this time with a password, which must
        // replace the hash.
        b.Post(new Dictionary<string, string> { { "password", "new1" } }, "submit");
        Assert.Equal(UsersHelper.Hash("new1"), Col("password", uid));
        Assert.Contains("login.aspx", new Browser(site).Get("MyProfile.aspx", false).Location);
    }

    [Fact]
    public void J4_MyProfile_in_AD_mode_warns_that_the_directory_overwrites()
    {
        AddUser("j4ad", "pw");
        Browser b = new Browser(site).Login("j4ad", "pw");
        try
        {
            // With isusead on, the save reports a local-only update. The finally block resets the
            // flag so other tests run in local mode.
            site.Config("isusead", "1");
            b.Get("MyProfile.aspx").Post(null, "submit");
            Assert.Contains("本地更新成功", b.Html);
        }
        finally { site.Config("isusead", "0"); }
    }

    [Fact]
    public void J8_Admin_home_shows_version_and_path_and_saves_company_name()
    {
        Browser b = Browser.Admin(site).Get("admin/Default.aspx");
        Assert.Contains(site.Site.TrimEnd('/'), b.Html);
        Assert.Matches(@"lt_copyright"">(?!0\.0\.0\.0<)\d+\.\d+\.\d+\.\d+<", b.Html);
        b.Post(new Dictionary<string, string> { { C + "txt_companyname", "J8 Company" } }, C + "btn_companyname");
        // Mono restarts the site the moment web.config is written, so the answer may be cut: check the file.
        Assert.Contains("value=\"J8 Company\"", File.ReadAllText(Path.Combine(site.Site, "web.config")));
        // Called last because the company-name save rewrote web.config.
        Settle();
    }

    [Fact]
    public void J9_User_list_searches_enables_and_deletes_checked()
    {
        site.Scalar("insert into users_dept(catname,orderid) values('J9部',9)");
        // Alpha and beta share the new department and gamma has none. Each has its own email and
        // tel, so every search field picks out a different set.
        int a = AddUser("j9alpha", "p", "alpha@j9.test", "5551", "J9部"), c = AddUser("j9beta", "p", "beta@j9.test", "5552", "J9部"), d = AddUser("j9gamma", "p", "gamma@j9.test", "5553");
        Browser b = Browser.Admin(site).Get("admin/UserLists.aspx");
        int all = System.Convert.ToInt32(site.Scalar("select count(*) from users_users"));
        // The total label counts every user in the table, not just the j9 ones.
        Assert.Contains("lbl_total\">" + all + "<", b.Html);
        System.Func<string, string, string> search = (field, v) =>
        {
            // Each search starts from a freshly loaded list so earlier filters do not carry over.
            // The lambda returns the total label and the j9 link names in page order, joined as
            // "count:names".
            b.Get("admin/UserLists.aspx").Post(new Dictionary<string, string> { { C + field, v } }, C + "lb_search");
            return Regex.Match(b.Html, "lbl_total\">(\\d+)<").Groups[1].Value + ":" + string.Join(",", Regex.Matches(b.Html, ">(j9\\w+)</a>").Cast<Match>().Select(m => m.Groups[1].Value));
        };
        Assert.Equal("1:j9beta", search("txt_id", c.ToString()));
        // The list shows the newest uid first. The users were inserted alpha, beta, gamma, so a
        // name search for j9 gives "3:j9gamma,j9beta,j9alpha".
        Assert.Equal("3:j9gamma,j9beta,j9alpha", search("txt_username", "j9"));
        Assert.Equal("1:j9gamma", search("txt_email", "gamma@"));
        Assert.Equal("1:j9alpha", search("txt_tel", "5551"));
        // The department filter matches only users in J9部, so gamma drops out.
        Assert.Equal("2:j9beta,j9alpha", search("ddl_dept", "J9部"));

        b.Get("admin/UserLists.aspx?t=setisenable&uid=" + d + "&isenable=0");
        Assert.Equal(0, Col("isenable", d));
        // hf_ids carries the checked uids as a comma list. Deleting alpha and beta leaves gamma as
        // the only j9 user.
        b.Get("admin/UserLists.aspx").Post(new Dictionary<string, string> { { "hf_ids", a + "," + c } }, C + "btn_del");
        Assert.Equal(1, site.Scalar("select count(*) from users_users where username like 'j9%'"));
    }

    [Fact]
    public void J10_User_form_adds_refuses_existing_name_edits_and_deletes()
    {
        Browser b = Browser.Admin(site).Get("admin/UserEditUser.aspx");
        // cb_notice asks for a notice mail to the new user's email, checked below through
        // site.Mails.
        var f = new Dictionary<string, string> { { B + "username", "j10user" }, { B + "password", "pw10" }, { B + "email", "j10@example.com" }, { B + "displayname", "J10" }, { B + "cb_notice", "on" } };
        b.Post(f, B + "add");
        Assert.Contains("parent.layer.closeAll", b.Html);
        int uid = System.Convert.ToInt32(site.Scalar("select uid from users_users where username='j10user'"));
        Assert.Equal(UsersHelper.Hash("pw10"), Col("password", uid));
        Assert.Contains(site.Mails(), m => m.Contains("j10@example.com"));
        Assert.Contains("用户名存在", b.Get("admin/UserEditUser.aspx").Post(f, B + "add").Html);
        Assert.Equal(1, site.Scalar("select count(*) from users_users where username='j10user'"));

        site.Scalar("update users_users set avtor='/u/j10''s.png' where uid=" + uid);
        b.Get("admin/UserEditUser.aspx?id=" + uid);
        Assert.Contains("value=\"j10@example.com\"", b.Html);
        Assert.Matches(@"ResetImg\('/u/j10(\\u0027|\\')s\.png'", b.Html);
        Assert.DoesNotContain(B + "add", b.Html);
        // Only display name and tel are sent; the password hash must stay that of pw10.
        b.Post(new Dictionary<string, string> { { B + "displayname", "J10 Edited" }, { B + "tel", "1010" } }, B + "update");
        Assert.Equal("J10 Edited", Col("displayname", uid));
        Assert.Equal(UsersHelper.Hash("pw10"), Col("password", uid));
        b.Get("admin/UserEditUser.aspx?id=" + uid).Post(null, B + "del");
        Assert.Null(Col("uid", uid));
    }

    [Fact]
    public void J10_J43_J44_Role_given_in_the_user_form_makes_an_approver_who_sees_the_bom()
    {
        Browser b = Browser.Admin(site).Get("admin/UserEditUser.aspx");
        // _roles has no body prefix. Giving bom1 here makes the new user an approver, shown when
        // the BOM submitted to them appears in their Auditing_List.
        b.Post(new Dictionary<string, string> { { B + "username", "j10bom" }, { B + "password", "pw" }, { B + "displayname", "J10B" }, { B + "department", "QA" }, { "_roles", "bom1" } }, B + "add");
        object uid = site.Scalar("select uid from users_users where username='j10bom'"), id = site.Scalar("insert into purchase_bom(productcode) values('J10BOM'); select SCOPE_IDENTITY()");
        b.Get("quote/NextStep.aspx?id=" + id).Post(new Dictionary<string, string> { { B + "ddl_audit1", uid.ToString() } }, B + "btn_submit");
        Assert.Contains("J10BOM", new Browser(site).Login("j10bom", "pw").Get("quote/Auditing_List.aspx").Html);
        // Updating with bom2 must replace bom1, not add to it: the box shows as checked and
        // users_usersinroles keeps exactly one row.
        b.Get("admin/UserEditUser.aspx?id=" + uid).Post(new Dictionary<string, string> { { "_roles", "bom2" } }, B + "update");
        Assert.Contains("value=\"bom2\" checked", b.Get("admin/UserEditUser.aspx?id=" + uid).Html);
        Assert.Equal(1, site.Scalar("select count(*) from users_usersinroles where uid=" + uid));
    }

    [Fact]
    public void J4_J10_Avatar_uploaded_from_the_user_form_and_MyProfile_shows_on_home()
    {
        int uid = AddUser("j4pic", "pw");
        // On pass i, forms[i] is the page, forms[i + 2] the image field and forms[i + 4] the
        // submit button. Pass 0 is the admin user form with the body prefix; pass 1 is MyProfile
        // without it.
        string[] forms = { "admin/UserEditUser.aspx?id=" + uid, "MyProfile.aspx", B + "image_small", "image_small", B + "update", "submit" };
        for (int i = 0; i < 2; i++)
        {
            Browser b = i == 0 ? Browser.Admin(site) : new Browser(site).Login("j4pic", "pw");
            // The upload page's link is taken from the form and resolved against the form's URL,
            // since the href may be relative.
            string form = site.Url + forms[i], up = Regex.Match(b.Get(form).Html, "href=\"([^\"]*Upload.aspx)\"").Groups[1].Value;
            Assert.Contains("_uploadFileToDisk.ashx", b.Get(new Uri(new Uri(form), up).ToString()).Html);
            // One byte under a .png name is enough for the upload handler, whose answer carries
            // the stored file's id picked out below.
            b.Get(site.Url + "quote/ajax/_uploadFileToDisk.ashx").PostFiles(null, null, Xl.File("file", new byte[] { 1 }, "a.png"));
            string pic = Regex.Match(b.Html, @"""id"" : ""([^""]+)""").Groups[1].Value;
            b.Get(form).Post(new Dictionary<string, string> { { forms[i + 2], pic } }, forms[i + 4]);
            // Only MyProfile redisplays the avatar in img_avtor after saving. For both passes, a
            // fresh sign-in checks the home page.
            if (i == 1) Assert.Contains("id=\"img_avtor\" src=\"" + pic + "\"", b.Html);
            Assert.Contains("src=\"" + pic + "\"", new Browser(site).Login("j4pic", "pw").Get("quote/Home.aspx").Html);
        }
    }

    [Fact]
    public void J11_Departments_add_reorder_and_delete_checked()
    {
        Browser b = Browser.Admin(site).Get("admin/UserDept.aspx");
        foreach (string n in new[] { "J11甲", "J11乙" })
            b.Post(new Dictionary<string, string> { { C + "txt_catname", n }, { C + "txt_orderid", "50" } }, C + "btn_save");
        Assert.Contains("J11乙", b.Html);
        object id1 = site.Scalar("select id from users_dept where catname='J11甲'"), id2 = site.Scalar("select id from users_dept where catname='J11乙'");
        // The order box is found as the first input in the cell right after the J11乙 name, so its
        // generated control name need not be known.
        string box = Regex.Match(b.Html, "J11乙</td>\\s*<td><input[^>]*name=\"([^\"]+)\"").Groups[1].Value;
        Assert.NotEqual("", box);
        // lb_update_order is posted as a __doPostBack event target, carrying the edited box value.
        b.Post(new Dictionary<string, string> { { box, "3" } }, "__doPostBack:" + C + "lb_update_order");
        Assert.Equal(3, site.Scalar("select orderid from users_dept where id=" + id2));
        // An empty id list must delete nothing, so J11乙 is still listed.
        b.Post(new Dictionary<string, string> { { "hf_ids", "" } }, C + "btn_del");
        Assert.Contains("J11乙", b.Html);
        b.Post(new Dictionary<string, string> { { "hf_ids", id1 + "," + id2 } }, C + "btn_del");
        Assert.Equal(0, site.Scalar("select count(*) from users_dept where catname like 'J11%'"));
        Assert.DoesNotContain("J11乙", b.Html);
    }

    [Fact]
    public void J12_Roles_add_and_delete_checked()
    {
        Browser b = Browser.Admin(site).Get("admin/Userroles.aspx");
        b.Post(new Dictionary<string, string> { { C + "txt_catname", "j12role" }, { C + "txt_roletype", "bom" } }, C + "btn_save");
        Assert.Contains("j12role", b.Html);
        Assert.Equal("bom", site.Scalar("select roletype from users_roles where rolename='j12role'"));
        // Deletion goes by the role's id looked up in the table, passed in hf_ids like the other
        // list pages.
        b.Post(new Dictionary<string, string> { { "hf_ids", site.Scalar("select id from users_roles where rolename='j12role'").ToString() } }, C + "btn_del");
        Assert.Null(site.Scalar("select id from users_roles where rolename='j12role'"));
    }

    [Fact]
    public void Admin_pages_send_a_signed_in_non_administrator_to_deny()
    {
        AddUser("plainadm", "pw");
        Browser b = new Browser(site).Login("plainadm", "pw");
        // Both the list page and the tree action page must redirect, checked unfollowed through
        // Location.
        foreach (string p in new[] { "admin/UserLists.aspx", "admin/CategotyTree_action.aspx?types=x" })
            Assert.EndsWith("/deny.aspx", b.Get(p, false).Location);
    }
}
