/*
 * Drives sign-in, sign-out, the entry redirect, page charset, the trial notice and the dashboard's
 * admin link through Browser against the shared SiteFixture. Users are seeded straight into
 * users_users, with UsersHelper.Hash filling the password column. Classes in one xUnit collection
 * run one after another, which matters because J7 changes the bin folder's timestamp for the whole
 * site.
 */
using System;
using System.IO;
using Xunit;

[Collection("site")]
public class AccountTests
{
    readonly SiteFixture site;
    public AccountTests(SiteFixture site) { this.site = site; }

    [Fact]
    public void J1_Sign_in_with_right_password_and_refused_with_wrong_one()
    {
        Browser b = new Browser(site).Get("login.aspx");
        // The false argument leaves the redirect unfollowed, so the 302 status and the cookie can
        // be checked before Location is fetched by hand.
        b.Post(new System.Collections.Generic.Dictionary<string, string> { { "txt_username", "admin" }, { "txt_pwd", "admin123" } }, "Button1", false);
        Assert.Equal(System.Net.HttpStatusCode.Found, b.Status);
        Assert.NotNull(b.Cookie("userinfo"));
        b.Get(b.Location);
        Assert.EndsWith("/quote/", b.Url);
        Assert.Contains("欢迎", b.Html);

        b = new Browser(site).Login("admin", "wrong");
        Assert.Contains("用户名或者密码错误", b.Html);
        Assert.Null(b.Cookie(".PURCHASEAUTH"));
    }

    [Fact]
    public void J1_Disabled_user_cannot_sign_in()
    {
        // A disabled account with the correct password must get the same refusal text as a wrong
        // password.
        site.Scalar("insert into users_users(username,password,displayname,isenable) values('off1',@p,'Off',0)", new System.Data.SqlClient.SqlParameter("@p", UsersHelper.Hash("pw")));
        Assert.Contains("用户名或者密码错误", new Browser(site).Login("off1", "pw").Html);
    }

    [Fact]
    public void J2_Sign_out_ends_the_session_and_goes_back_to_default()
    {
        Browser b = Browser.Admin(site);
        b.Get("logout.aspx", false);
        Assert.EndsWith("/default.aspx", b.Location);
        // The same Browser, now signed out, must be sent toward login.aspx when it asks for a
        // protected page.
        b.Get("quote/Default.aspx", false);
        Assert.Contains("login.aspx", b.Location);
    }

    [Fact]
    public void J3_Entry_sends_signed_out_visitor_to_login_and_signed_in_user_to_quote()
    {
        Browser b = new Browser(site).Get("", false);
        Assert.EndsWith("/login.aspx", b.Location);
        // TrimEnd lets the check pass whether the redirect ends in /quote or /quote/.
        b = Browser.Admin(site).Get(site.Url, false);
        Assert.EndsWith("/quote", b.Location.TrimEnd('/'));
    }

    [Fact]
    public void J5_J6_Account_pages_declare_utf8()
    {
        foreach (string p in new[] { "getpassword.aspx", "chagepwd.aspx" })
            Assert.Contains("<meta charset=\"utf-8\"", new Browser(site).Get(p).Html);
    }

    [Fact]
    public void J7_Trial_message_shows_once_bin_is_older_than_60_days()
    {
        string bin = Path.Combine(site.Site, "bin");
        Browser b = Browser.Admin(site);
        Assert.DoesNotContain("试用版60天已经到期", b.Get("quote/Default.aspx").Html);
        try
        {
            // Setting the bin folder's modification time 61 days back is what brings up the trial
            // notice. The finally block touches it back to now so later tests on the shared site
            // do not see the notice.
            site.Bash("-c \"touch -d '61 days ago' '" + bin + "'\"");
            Assert.Contains("试用版60天已经到期", b.Get("quote/Default.aspx").Html);
        }
        finally { site.Bash("-c \"touch '" + bin + "'\""); }
    }

    [Fact]
    public void J27_Dashboard_shows_the_admin_link_only_to_administrators()
    {
        Browser b = Browser.Admin(site).Get("quote/Default.aspx");
        Assert.Contains("../admin/Default.aspx", b.Html);

        UsersHelperAdd("plain1", "pw1");
        b = new Browser(site).Login("plain1", "pw1").Get("quote/Default.aspx");
        Assert.Contains("Plain plain1", b.Html);
        Assert.DoesNotContain("../admin/Default.aspx", b.Html);
        Assert.Contains("login.aspx", new Browser(site).Get("quote/Default.aspx", false).Location);
    }

    /// <summary>
    /// Seeds an enabled user whose displayname is "Plain " plus the name, which is the text J27
    /// looks for on the dashboard.
    /// </summary>
    void UsersHelperAdd(string name, string pwd)
    {
        site.Scalar("insert into users_users(username,password,displayname,isenable) values(@n,@p,@d,1)",
            new System.Data.SqlClient.SqlParameter("@n", name), new System.Data.SqlClient.SqlParameter("@p", UsersHelper.Hash(pwd)), new System.Data.SqlClient.SqlParameter("@d", "Plain " + name));
    }
}
