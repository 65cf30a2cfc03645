using System;
using System.IO;
using Xunit;

[Collection("site")]
public class AccountTests
{
    readonly SiteFixture site;
    public AccountTests(SiteFixture site) { this.site = site; }

    [Fact]
    public void J3_Entry_sends_signed_out_visitor_to_login_and_signed_in_user_to_quote()
    {
        Browser b = new Browser(site).Get("", false);
        Assert.EndsWith("/login.aspx", b.Location);
        b = Browser.Admin(site).Get(site.Url, false);
        Assert.EndsWith("/quote", b.Location.TrimEnd('/'));
    }
}
