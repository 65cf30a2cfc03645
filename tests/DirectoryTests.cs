/*
 * Tests directory sign-in, import of directory users and the sync of users and departments. Each
 * test works against the directory the site is configured to use and then checks the users_users
 * and users_dept tables. Col reads one column of one user by username, and Depts returns the
 * department names sorted. The sign-in test turns isusead on only for itself and turns it off
 * again in finally, so other tests keep the local login.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

// Against the directory stand-in (stubs/ldap/seed.ldif): admin, zhangsan, lisi, wangwu under the ad.xml OUs.
[Collection("site")]
public class DirectoryTests
{
    readonly SiteFixture site;
    public DirectoryTests(SiteFixture site) { this.site = site; }

    object Col(string col, string user) { return site.Scalar("select " + col + " from users_users where username='" + user + "'"); }

    string[] Depts() { return site.Table("select catname from users_dept").Rows.Cast<System.Data.DataRow>().Select(r => r[0].ToString()).OrderBy(s => s).ToArray(); }

    [Fact]
    public void J1_Directory_sign_in_makes_the_local_user_and_refuses_a_wrong_password()
    {
        // The user is removed first, so a successful sign-in must create the local row.
        site.Scalar("delete from users_users where username='wangwu'");
        try
        {
            site.Config("isusead", "1");
            Browser b = new Browser(site).Get("login.aspx");
            // Posting without following the redirect lets the test see a 302 Found as success and
            // read the userinfo cookie it sets. Another user's password and an unknown name are
            // both refused.
            b.Post(new Dictionary<string, string> { { "txt_username", "wangwu" }, { "txt_pwd", "Ww#2024pass" } }, "Button1", false);
            Assert.Equal(System.Net.HttpStatusCode.Found, b.Status);
            Assert.NotNull(Col("uid", "wangwu"));
            Assert.NotNull(b.Cookie("userinfo"));
            Assert.Contains("登录失败", new Browser(site).Login("wangwu", "Ls#2024pass").Html);
            Assert.Contains("登录失败", new Browser(site).Login("nobody", "x").Html);
        }
        finally { site.Config("isusead", "0"); }
    }

    [Fact]
    public void J16_Import_adds_new_and_updates_existing_directory_users()
    {
        // One directory user is absent and must be added. The other exists with a stale department
        // and must be updated from the directory.
        site.Scalar("delete from users_users where username in ('zhangsan','lisi')");
        site.Scalar("insert into users_users(username,password,department,isenable) values('lisi','x','old',1)");
        Browser b = Browser.Admin(site).Get("admin/UserImportsFromAD.aspx").Post(null, "btn_import");
        Assert.Contains("操作成功", b.Html);
        Assert.Equal("张三", Col("displayname", "zhangsan"));
        Assert.Equal("13800000001", Col("mobile", "zhangsan"));
        Assert.Equal("采购部", Col("department", "lisi"));
        Assert.Equal("lisi@corp.local", Col("email", "lisi"));
        Assert.Equal("苏州", Col("city", "wangwu"));
    }

    [Fact]
    public void J17_Sync_rebuilds_departments_and_with_del_removes_users_missing_from_the_directory()
    {
        Browser b = Browser.Admin(site);
        // A local-only user and department: a sync without del keeps both, and the rebuilt
        // department list still includes the local one.
        site.Scalar("insert into users_users(username,password,department,isenable) values('j17local','x','本地部',1)");
        Assert.Contains("操作成功", b.Get("admin/UserTb_ad.aspx?from=exe").Html);
        Assert.Equal("研发部", Col("department", "wangwu"));
        Assert.NotNull(Col("uid", "j17local"));
        Assert.Contains("本地部", Depts());
        // Changing only the letter case of a directory username tests matching. With del=1 that
        // user survives under the new casing, so the match ignores case, while the local-only user
        // and its department are removed.
        site.Scalar("update users_users set username='WangWu' where username='wangwu'");

        Assert.Contains("操作成功", b.Get("admin/UserTb_ad.aspx?from=exe&del=1").Html);
        Assert.Null(Col("uid", "j17local"));
        Assert.Equal(new[] { "admin", "lisi", "WangWu", "zhangsan" }, site.Table("select username from users_users order by username").Rows.Cast<System.Data.DataRow>().Select(r => r[0].ToString()).ToArray());
        Assert.Equal(new[] { "研发部", "管理部", "采购部" }.OrderBy(s => s).ToArray(), Depts());
    }
}
