/*
 * Drives the mail settings pages, the password reset and meeting requests against the shared site.
 * Results are read from web.config, App_Data/email.xml and the mails the fixture keeps. Keep
 * snapshots both files, runs the test body, then writes them back and calls Settle, so later tests
 * see the original settings. Mail picks the last kept message for an address and decodes its
 * encoded bodies, so plain text can be matched. The meeting test builds a small second ASP.NET
 * application in its own folder and calls MailHelper inside it through a MarshalByRefObject proxy.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using Xunit;

[Collection("site")]
public class MailTests
{
    readonly SiteFixture site;
    public MailTests(SiteFixture site) { this.site = site; }
    const string C = "ctl00$ContentPlaceHolder1$";

    string Cfg { get { return Path.Combine(site.Site, "web.config"); } }
    string Xml { get { return Path.Combine(site.Site, "App_Data", "email.xml"); } }
    /// <summary>
    /// Calls the fixture's Config with nulls. The tests call it after every write to web.config and
    /// before the next request.
    /// </summary>
    void Settle() { site.Config(null, null); }
    /// <summary>
    /// Reads the one-digit value of an appSettings key straight from the web.config text. A missing
    /// key or a non-digit value gives an empty string.
    /// </summary>
    string Setting(string key) { return Regex.Match(File.ReadAllText(Cfg), "key=\"" + key + "\" value=\"(\\d)\"").Groups[1].Value; }
    /// <summary>
    /// Loads email.xml into a DataSet and returns column 1 of row i of its first table. The tests
    /// know which setting sits in which row by index.
    /// </summary>
    string Row(int i) { DataSet ds = new DataSet(); ds.ReadXml(Xml); return ds.Tables[0].Rows[i][1].ToString(); }

    /// <summary>The last kept mail to this address, its base64 and quoted-printable parts decoded.</summary>
    string Mail(string to)
    {
        // The regex finds each part with a transfer-encoding header and keeps the rest of that
        // part's header block and its blank line. It replaces the body, up to the next boundary or
        // the end, with its decoded text. A mail without such parts comes back unchanged, and Last
        // throws when no kept mail contains the address.
        return Regex.Replace(site.Mails().Last(m => m.Contains(to)), @"(?is)transfer-encoding: *(base64|quoted-printable)\r\n((?:[^\r\n]+\r\n)*\r\n)(.*?)(?=\r\n--|\z)",
            m => m.Groups[2].Value + (m.Groups[1].Value.ToLower() == "base64" ? Encoding.UTF8.GetString(Convert.FromBase64String(m.Groups[3].Value)) : Qp(m.Groups[3].Value)));
    }

    static string Qp(string s)
    {
        // Soft line breaks are removed first, so an escape split across two lines joins up again.
        // The loop then turns each =XX with two hex digits into one byte and adds any other
        // character as its UTF-8 bytes. Decoding all bytes together rebuilds multi-byte characters
        // whose bytes were escaped one by one, so three escaped bytes can yield a single
        // character.
        s = s.Replace("=\r\n", "");
        List<byte> b = new List<byte>();
        for (int i = 0; i < s.Length; i++)
        {
            if (s[i] == '=' && i + 2 < s.Length && Uri.IsHexDigit(s[i + 1]) && Uri.IsHexDigit(s[i + 2])) { b.Add(Convert.ToByte(s.Substring(i + 1, 2), 16)); i += 2; }
            else b.AddRange(Encoding.UTF8.GetBytes(s[i].ToString()));
        }
        return Encoding.UTF8.GetString(b.ToArray());
    }

    void Keep(Action a)
    {
        // Both files are read before the action and restored in finally, so the originals come
        // back even when an assertion fails.
        string cfg = File.ReadAllText(Cfg), xml = File.ReadAllText(Xml);
        try { a(); }
        finally { File.WriteAllText(Xml, xml); File.WriteAllText(Cfg, cfg); Settle(); }
    }

    [Fact]
    public void J13_SMTP_settings_test_mail_arrives_save_rewrites_rows_and_flags_link_switches()
    {
        Keep(() =>
        {
            Browser b = Browser.Admin(site).Get("admin/Config_Email.aspx");
            Assert.Contains("value=\"127.0.0.1\"", b.Html);
            // The test button mails the typed address. The kept mail must carry the configured
            // user header and the expected body text.
            b.Post(new Dictionary<string, string> { { C + "txt_testemail", "j13@example.com" } }, C + "test");
            Assert.Contains("系统已经发送邮件", b.Html);
            string m = Mail("j13@example.com");
            Assert.Contains("X-Stub-User: mailer", m);
            Assert.Contains("您收到此邮件说明邮件配置正确", m);

            // The page's answer may be lost: Mono restarts the site the moment web.config is written.
            b.Post(new Dictionary<string, string> { { C + "txt_organizer", "J13 Org" }, { C + "cb_issendmail", "on" }, { C + "txt_testemail", "" } }, C + "save");
            // In email.xml, row 7 holds the organizer and row 2 the server; saving must write the
            // typed organizer and keep the server.
            Assert.Equal("J13 Org", Row(7));
            Assert.Equal("127.0.0.1", Row(2));
            Assert.Equal("1", Setting("issendmail"));
            Settle();

            // lb_switch must set isusenetsendmail to 0, after which the SMTP page redirects to the
            // EWS page, read from the unfollowed Location.
            b.Get("admin/Config_Email.aspx").Post(null, "__doPostBack:" + C + "lb_switch", false);
            Assert.Equal("0", Setting("isusenetsendmail"));
            Settle();
            Assert.EndsWith("/admin/Config_Email_EWS.aspx", b.Get("admin/Config_Email.aspx", false).Location);
        });
    }

    [Fact]
    public void J14_EWS_settings_test_mail_arrives_save_keeps_untyped_password_link_switches()
    {
        Keep(() =>
        {
            // Sets isusenetsendmail to 0 first, so the EWS page is the active one.
            site.Config("isusenetsendmail", "0");
            Browser b = Browser.Admin(site).Get("admin/Config_Email_EWS.aspx");
            Assert.Contains("/EWS/Exchange.asmx", b.Html);
            Assert.Contains("selected=\"selected\" value=\"Exchange2010_SP2\"", b.Html);
            b.Post(new Dictionary<string, string> { { C + "txt_ews_domain", "J14DOM" }, { C + "ddl_ews_exchangeversion", "Exchange2013" }, { C + "txt_text", "j14@example.com" } }, C + "btn_test");
            Assert.Contains("请检查邮箱", b.Html);
            string m = Mail("j14@example.com");
            // The mail must carry domain and user joined by a backslash, plus the version picked
            // in the drop-down. Row 9, the password, stays as it was because the test post did not
            // type one.
            Assert.Contains("User: J14DOM\\mailer", m);
            Assert.Contains("Version: Exchange2013", m);
            Assert.Contains("Subject: test email", m);
            Assert.Equal("secret", Row(9));

            // A typed password is stored in row 9, and the domain typed earlier is saved in row
            // 10.
            b.Post(new Dictionary<string, string> { { C + "txt_ews_password", "new14" }, { C + "cb_issendmail", "on" } }, C + "Button1");
            Assert.Equal("new14", Row(9));
            Assert.Equal("J14DOM", Row(10));
            Assert.Equal("1", Setting("issendmail"));
            Settle();

            b.Get("admin/Config_Email_EWS.aspx").Post(null, "__doPostBack:" + C + "lb_switch", false);
            Assert.Equal("1", Setting("isusenetsendmail"));
            Settle();
            Assert.EndsWith("/admin/Config_Email.aspx", b.Get("admin/Config_Email_EWS.aspx", false).Location);
        });
    }

    /// <summary>
    /// Adds an enabled user whose password is the hash of "old" and whose name is both username and
    /// display name. Returns the new uid.
    /// </summary>
    int AddUser(string name, string email)
    {
        return Convert.ToInt32(site.Scalar("insert into users_users(username,password,displayname,email,isenable) values(@n,@p,@n,@e,1); select SCOPE_IDENTITY()",
            new System.Data.SqlClient.SqlParameter("@n", name), new System.Data.SqlClient.SqlParameter("@p", UsersHelper.Hash("old")), new System.Data.SqlClient.SqlParameter("@e", email)));
    }

    [Fact]
    public void J5_J6_Forgotten_password_mails_a_code_that_sets_a_new_password_and_a_wrong_code_fails()
    {
        int uid = AddUser("j5user", "j5@example.com");
        Browser b = new Browser(site).Get("getpassword.aspx");
        Assert.Contains("该邮件对应的账户不存在", b.Post(new Dictionary<string, string> { { "myemail", "nobody@example.com" } }, "btn_getpassword").Html);
        // The leading space in the address checks that the page trims input before looking up the
        // account.
        Assert.Contains("系统已经把账户发送到您的邮件里", b.Post(new Dictionary<string, string> { { "myemail", " j5@example.com" } }, "btn_getpassword").Html);
        // The link may come HTML-encoded, so &amp; is accepted and turned back into & before the
        // link is followed.
        string link = Regex.Match(Mail("j5@example.com"), "http://[^\"<]*chagepwd\\.aspx\\?uid=" + uid + "&(amp;)?code=\\w+").Value.Replace("&amp;", "&");
        Assert.NotEqual("", link);

        // A fresh browser with a wrong code must fail. Then the mailed link must succeed, and the
        // new password must log in.
        Browser c = new Browser(site).Get("chagepwd.aspx?uid=" + uid + "&code=wrong");
        Assert.Contains("修改失败", c.Post(new Dictionary<string, string> { { "pwd", "new5" } }, "btn_submit").Html);
        c = new Browser(site).Get(link);
        Assert.Contains("修改成功", c.Post(new Dictionary<string, string> { { "pwd", "new5" } }, "btn_submit").Html);
        Assert.NotNull(new Browser(site).Login("j5user", "new5").Cookie("userinfo"));
    }

    [Fact]
    public void J6_After_more_than_five_tries_in_a_session_even_the_right_code_is_refused()
    {
        int uid = AddUser("j6user", "j6@example.com");
        new Browser(site).Get("getpassword.aspx").Post(new Dictionary<string, string> { { "myemail", "j6@example.com" } }, "btn_getpassword");
        string code = Regex.Match(Mail("j6@example.com"), "code=(\\w+)").Groups[1].Value;
        Browser b = new Browser(site).Get("chagepwd.aspx?uid=" + uid + "&code=wrong");
        // Seven failed posts in one session go past five tries. The right code, loaded later in
        // the same session, must be refused, and the stored hash stays that of "old".
        for (int i = 0; i < 7; i++) b.Post(new Dictionary<string, string> { { "pwd", "x" } }, "btn_submit");
        b.Get("chagepwd.aspx?uid=" + uid + "&code=" + code).Post(new Dictionary<string, string> { { "pwd", "new6" } }, "btn_submit");
        Assert.Contains("你多次修改失败", b.Html);
        Assert.Equal(UsersHelper.Hash("old"), site.Scalar("select password from users_users where uid=" + uid));
    }

    /// <summary>Runs in an ASP.NET domain hosted on a folder of its own (web.config, app_data, bin).</summary>
    public class MeetingCall : MarshalByRefObject
    {
        /// <summary>
        /// Sets a current HttpContext inside the hosted domain, then sends to two attendees, one of
        /// which is not an address. A cancel also passes sequence 1 instead of 0.
        /// </summary>
        public void Send(string to, bool cancel)
        {
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest("x.aspx", "", TextWriter.Null));
            MailHelper.SendMeetingRequest(new DateTime(2030, 1, 2, 9, 0, 0), new DateTime(2030, 1, 2, 10, 0, 0), "Room 1", "J59 meeting", "Agenda",
                new[] { to, "noaddress" }, "j59-uid", cancel, "Org", "org@example.com", false, cancel ? 1 : 0);
        }
    }

    [Fact]
    public void J59_Meeting_request_and_cancel_arrive_only_when_issendmeetingrequest_is_1()
    {
        string dir = Path.Combine(site.Dir, "meeting"), bin = Path.GetDirectoryName(typeof(MeetingCall).Assembly.Location);
        // The app folder links bin to the test assembly's folder, so the host can load
        // MeetingCall, and links app_data to the site's App_Data. ln -sfn replaces links left by
        // an earlier run.
        site.Bash("-c \"mkdir -p '" + dir + "' && ln -sfn '" + bin + "' '" + dir + "/bin' && ln -sfn '" + site.Site + "/App_Data' '" + dir + "/app_data'\"");
        foreach (string flag in new[] { "0", "1" })
        {
            // Each pass writes its own web.config with the flag and timezone -8, then starts a
            // fresh host so the flag is read anew. Flag 0 must send no mail at all.
            File.WriteAllText(Path.Combine(dir, "web.config"), "<configuration><appSettings><add key=\"issendmeetingrequest\" value=\"" + flag + "\"/><add key=\"timezone\" value=\"-8\"/></appSettings></configuration>");
            MeetingCall call = (MeetingCall)ApplicationHost.CreateApplicationHost(typeof(MeetingCall), "/", dir);
            call.Send("j59m" + flag + "@example.com", false);
            call.Send("j59c" + flag + "@example.com", true);
        }
        Assert.DoesNotContain(site.Mails(), m => Regex.IsMatch(m, "j59[mc]0@"));
        string req = Mail("j59m1@example.com"), cancel = Mail("j59c1@example.com");
        Assert.Contains("text/calendar; method=REQUEST", req);
        Assert.Contains("METHOD:REQUEST", req);
        // Nine o'clock local with timezone -8 is written as 01:00 UTC, that is 9 - 8.
        Assert.Contains("DTSTART:20300102T010000Z", req);
        Assert.Contains("ATTENDEE;ROLE=REQ-PARTICIPANT;RSVP=TRUE:mailto:j59m1@example.com", req);
        // The attendee entry that is not an address must be left out.
        Assert.DoesNotContain("noaddress", req);
        Assert.Contains("METHOD:CANCEL", cancel);
        Assert.Contains("STATUS:CANCELLED", cancel);
        // The cancel must carry sequence 1, which comes from the last argument being 1 when cancel
        // is true.
        Assert.Contains("SEQUENCE:1", cancel);
    }
}
