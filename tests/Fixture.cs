using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Starts the stand-ins and the site from a fresh copy (site.sh fresh) once for all tests.
/// TEST_PORT_OFFSET moves its ports, as PORT_OFFSET does for site.sh.
/// </summary>
public class SiteFixture : IDisposable
{
    public static readonly string Root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(SiteFixture).Assembly.Location), "../../../.."));
    public readonly string Dir = Path.Combine(Path.GetTempPath(), "purchase-test-" + Process.GetCurrentProcess().Id);
    public readonly int Offset = int.Parse(Environment.GetEnvironmentVariable("TEST_PORT_OFFSET") ?? "0");
    public string Url { get { return "http://127.0.0.1:" + (8080 + Offset) + "/"; } }
    public string Site { get { return Path.Combine(Dir, "site"); } }
    public string MailDir { get { return Path.Combine(Dir, "mail"); } }
    public string ConnectionString { get { return "Data Source=127.0.0.1," + (14330 + Offset) + ";Initial Catalog=quote;User ID=sa;Password=sa"; } }

    public SiteFixture()
    {
        Bash("site.sh fresh '" + Dir + "'");
        admin = Browser.Admin(this);
        // The direct calls read the copy's web.config as their configuration. Under Mono, System.Web
        // swaps in a config system that reads the runner's own .config once HttpRuntime is touched:
        // touch it first, then put back a client config system reading the copy's web.config.
        if (System.Web.HttpRuntime.Cache == null) return;
        const System.Reflection.BindingFlags F = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static;
        ((AppDomainSetup)typeof(AppDomain).GetProperty("SetupInformationNoCopy", F).GetValue(AppDomain.CurrentDomain)).ConfigurationFile = Path.Combine(Site, "web.config");
        Type t = typeof(System.Configuration.ConfigurationManager);
        t.GetField("configSystem", F).SetValue(null, Activator.CreateInstance(t.Assembly.GetType("System.Configuration.ClientConfigurationSystem"), true));
    }

    Browser admin;

    /// <summary>
    /// Sets an appSettings value in the copy's web.config (null: only waits) and waits until the
    /// restarted site reads the file: admin/Default.aspx shows a fresh company name written with it.
    /// </summary>
    public void Config(string key, string value)
    {
        string path = Path.Combine(Site, "web.config"), token = "c" + Guid.NewGuid().ToString("N"), xml = File.ReadAllText(path);
        if (key != null) xml = Regex.Replace(xml, "key=\"" + key + "\" value=\"[^\"]*\"", "key=\"" + key + "\" value=\"" + value + "\"");
        File.WriteAllText(path, Regex.Replace(xml, "key=\"companyname\" value=\"[^\"]*\"", "key=\"companyname\" value=\"" + token + "\""));
        for (int i = 0; i < 240; i++)
        {
            System.Threading.Thread.Sleep(500);
            try
            {
                string html = admin.Get("admin/Default.aspx").Html;
                if (html.Contains(token)) return;
                if (html.Contains("txt_username")) admin.Login("admin", "admin123");
            }
            catch (AggregateException) { }
        }
        throw new Exception("the site did not take the changed web.config");
    }

    public void Bash(string args)
    {
        ProcessStartInfo psi = new ProcessStartInfo("bash", args) { WorkingDirectory = Root, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
        psi.EnvironmentVariables["PORT_OFFSET"] = Offset.ToString();
        using (Process p = Process.Start(psi))
        {
            string err = p.StandardError.ReadToEndAsync().Result + p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            if (p.ExitCode != 0) throw new Exception("bash " + args + " failed: " + err);
        }
    }

    public object Scalar(string sql, params SqlParameter[] ps)
    {
        using (SqlConnection con = new SqlConnection(ConnectionString))
        using (SqlCommand cmd = new SqlCommand(sql, con))
        {
            con.Open();
            cmd.Parameters.AddRange(ps);
            object o = cmd.ExecuteScalar();
            return o == DBNull.Value ? null : o;
        }
    }

    public DataTable Table(string sql)
    {
        DataTable dt = new DataTable();
        using (SqlConnection con = new SqlConnection(ConnectionString)) new SqlDataAdapter(sql, con).Fill(dt);
        return dt;
    }

    /// <summary>The files the mail stand-in kept, newest last.</summary>
    public string[] Mails()
    {
        return Directory.Exists(MailDir) ? Directory.GetFiles(MailDir).OrderBy(f => File.GetLastWriteTimeUtc(f)).ThenBy(f => f).Select(File.ReadAllText).ToArray() : new string[0];
    }

    public void Dispose()
    {
        try { Bash("site.sh stop '" + Dir + "'"); } catch { }
    }
}

[CollectionDefinition("site")]
public class SiteCollection : ICollectionFixture<SiteFixture> { }

/// <summary>
/// A browser of its own (cookies): GET a page, then POST its form back with its fields.
/// </summary>
public class Browser
{
    readonly SiteFixture site;
    readonly CookieContainer cookies = new CookieContainer();
    readonly HttpClient http;
    public string Url, Html = "", Location;
    public HttpStatusCode Status;
    public byte[] Bytes;

    public Browser(SiteFixture site)
    {
        this.site = site;
        http = new HttpClient(new HttpClientHandler { CookieContainer = cookies, AllowAutoRedirect = false, UseCookies = true }) { Timeout = TimeSpan.FromMinutes(3) };
    }

    public static Browser Admin(SiteFixture site)
    {
        return new Browser(site).Login("admin", "admin123");
    }

    public Browser Login(string user, string pwd)
    {
        Get("login.aspx");
        Post(new Dictionary<string, string> { { "txt_username", user }, { "txt_pwd", pwd } }, "Button1");
        return this;
    }

    public string Cookie(string name)
    {
        Cookie c = cookies.GetCookies(new Uri(site.Url))[name];
        return c == null ? null : c.Value;
    }

    Browser Send(HttpRequestMessage req, bool follow)
    {
        HttpResponseMessage res = http.SendAsync(req).Result;
        Url = req.RequestUri.ToString();
        Status = res.StatusCode;
        Location = res.Headers.Location == null ? null : new Uri(req.RequestUri, res.Headers.Location).ToString();
        Bytes = res.Content.ReadAsByteArrayAsync().Result;
        Html = System.Text.Encoding.UTF8.GetString(Bytes);
        if (follow && Location != null && (int)Status >= 300 && (int)Status < 400) return Get(Location);
        return this;
    }

    Uri Abs(string url)
    {
        return new Uri(new Uri(Url ?? site.Url), url);
    }

    /// <summary>GETs a URL: absolute, or relative to the site's root.</summary>
    public Browser Get(string url, bool follow = true)
    {
        return Send(new HttpRequestMessage(HttpMethod.Get, new Uri(new Uri(site.Url), url)), follow);
    }

    /// <summary>POSTs raw fields to a URL (an ajax call of the page's script).</summary>
    public Browser PostTo(string url, Dictionary<string, string> fields, bool follow = true)
    {
        return Send(new HttpRequestMessage(HttpMethod.Post, Abs(url)) { Content = new FormUrlEncodedContent(fields) }, follow);
    }

    /// <summary>The form's current fields: inputs (checked boxes only), selects and textareas.</summary>
    public Dictionary<string, string> Fields()
    {
        Dictionary<string, string> f = new Dictionary<string, string>();
        foreach (Match m in Regex.Matches(Html, @"<input\b[^>]*>", RegexOptions.IgnoreCase))
        {
            string tag = m.Value, name = Attr(tag, "name"), type = (Attr(tag, "type") ?? "text").ToLower();
            if (name == null || type == "submit" || type == "button" || type == "image" || type == "file") continue;
            if ((type == "checkbox" || type == "radio") && !Regex.IsMatch(tag, @"\bchecked\b", RegexOptions.IgnoreCase)) continue;
            f[name] = WebUtility.HtmlDecode(Attr(tag, "value") ?? (type == "checkbox" ? "on" : ""));
        }
        foreach (Match m in Regex.Matches(Html, @"<select\b([^>]*)>(.*?)</select>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
        {
            string name = Attr(m.Groups[1].Value, "name");
            if (name == null) continue;
            MatchCollection opts = Regex.Matches(m.Groups[2].Value, @"<option\b[^>]*>", RegexOptions.IgnoreCase);
            Match sel = opts.Cast<Match>().FirstOrDefault(o => Regex.IsMatch(o.Value, @"\bselected\b", RegexOptions.IgnoreCase)) ?? opts.Cast<Match>().FirstOrDefault();
            if (sel != null) f[name] = WebUtility.HtmlDecode(Attr(sel.Value, "value") ?? "");
        }
        foreach (Match m in Regex.Matches(Html, @"<textarea\b([^>]*)>(.*?)</textarea>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
        {
            string name = Attr(m.Groups[1].Value, "name");
            if (name != null) f[name] = WebUtility.HtmlDecode(m.Groups[2].Value.TrimStart('\r', '\n'));
        }
        return f;
    }

    static string Attr(string tag, string name)
    {
        Match m = Regex.Match(tag, @"\b" + name + @"\s*=\s*(""([^""]*)""|'([^']*)'|([^\s>]+))", RegexOptions.IgnoreCase);
        return !m.Success ? null : m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Success ? m.Groups[3].Value : m.Groups[4].Value;
    }

    string Action()
    {
        Match m = Regex.Match(Html, @"<form\b[^>]*>", RegexOptions.IgnoreCase);
        return WebUtility.HtmlDecode(Attr(m.Value, "action") ?? Url);
    }

    /// <summary>
    /// Posts the page's form back: its fields, changed by `set` (a null value removes a field), and the
    /// button (a submit's name, or a LinkButton's control name given as "__doPostBack:name").
    /// </summary>
    public Browser Post(Dictionary<string, string> set, string button, bool follow = true)
    {
        Dictionary<string, string> f = Fields();
        if (set != null) foreach (var kv in set) { if (kv.Value == null) f.Remove(kv.Key); else f[kv.Key] = kv.Value; }
        if (button != null && button.StartsWith("__doPostBack:")) f["__EVENTTARGET"] = button.Substring(13);
        else if (button != null)
        {
            Match b = Regex.Match(Html, @"<input\b[^>]*\bname=""" + Regex.Escape(button) + @"""[^>]*>", RegexOptions.IgnoreCase);
            f[button] = b.Success ? WebUtility.HtmlDecode(Attr(b.Value, "value") ?? "") : "";
        }
        return PostTo(Action(), f, follow);
    }

    /// <summary>Posts the form back as multipart, with files given as field name to (file name, bytes).</summary>
    public Browser PostFiles(Dictionary<string, string> set, string button, Dictionary<string, Tuple<string, byte[]>> files)
    {
        Dictionary<string, string> f = Fields();
        if (set != null) foreach (var kv in set) f[kv.Key] = kv.Value;
        if (button != null) f[button] = "x";
        MultipartFormDataContent c = new MultipartFormDataContent();
        foreach (var kv in f) c.Add(new StringContent(kv.Value), kv.Key);
        foreach (var kv in files) c.Add(new ByteArrayContent(kv.Value.Item2), kv.Key, kv.Value.Item1);
        return Send(new HttpRequestMessage(HttpMethod.Post, Abs(Action())) { Content = c }, true);
    }
}
