/*
 * Web helpers shared by pages: browser alerts, reading and editing appSettings, key/value tables
 * from App_Data XML, a short-lived cache of query results, connection strings and outgoing mail.
 * Mail goes through SMTP or Exchange Web Services depending on an appSettings switch. The server
 * and credentials come from app_data/email.xml, read through ReadConfigXml and ReadConfigValue.
 */
using System;
using System.Data;
using System.Collections;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Web;
using System.Web.Caching;
using System.Web.UI;
using System.Xml;
using Microsoft.Exchange.WebServices.Data;

/// <summary>
/// Helper: messages, settings in web.config and App_Data, cache, connection strings and mail.
/// </summary>
public class Helper
{
    static string Js(string s)
    {
        // Escapes quotes and line breaks so the text can sit inside a single-quoted script
        // literal, and null becomes "".
        return HttpUtility.JavaScriptStringEncode(s ?? "");
    }

    public static void Result(Page page, string msg)
    {
        // Every overload registers under the key "result", so only the first message registered in
        // a request is shown.
        page.ClientScript.RegisterStartupScript(page.GetType(), "result", "<script>alert('" + Js(msg) + "');</script>");
    }

    public static void Result(Page page, string msg, string url)
    {
        page.ClientScript.RegisterStartupScript(page.GetType(), "result", "<script>alert('" + Js(msg) + "');location.href='" + Js(url) + "';</script>");
    }

    public static void ResultAjax(Page page, string msg)
    {
        // Registering through ScriptManager also reaches the browser on partial postbacks, and
        // true adds the script tags.
        ScriptManager.RegisterStartupScript(page, page.GetType(), "result", "alert('" + Js(msg) + "');", true);
    }

    public static void ResultAjax(Page page, string msg, string url)
    {
        ScriptManager.RegisterStartupScript(page, page.GetType(), "result", "alert('" + Js(msg) + "');location.href='" + Js(url) + "';", true);
    }

    public static string GetWebconfig(string key)
    {
        return ConfigurationManager.AppSettings[key] ?? "";
    }

    public static void UpdateWebconfig(string key, string value)
    {
        string path = HttpContext.Current.Server.MapPath("~/web.config");
        XmlDocument doc = new XmlDocument();
        doc.Load(path);
        // Single quotes are stripped so the key cannot end the XPath literal. When the key is new,
        // /configuration/appSettings must exist.
        XmlElement node = doc.SelectSingleNode("/configuration/appSettings/add[@key='" + key.Replace("'", "") + "']") as XmlElement;
        if (node == null)
        {
            node = doc.CreateElement("add");
            node.SetAttribute("key", key);
            doc.SelectSingleNode("/configuration/appSettings").AppendChild(node);
        }
        node.SetAttribute("value", value);
        // Saving web.config makes ASP.NET restart the application, which also empties
        // HttpRuntime.Cache.
        doc.Save(path);
    }

    public static DataSet Readxml(string path)
    {
        DataSet ds = new DataSet();
        ds.ReadXml(HttpContext.Current.Server.MapPath(path));
        return ds;
    }

    public static DataTable ReadConfigXml(string path)
    {
        return Readxml(path).Tables[0];
    }

    /// <summary>The value (second column) of the row whose first column is key; "" when none.</summary>
    public static string ReadConfigValue(DataTable dt, string key)
    {
        foreach (DataRow dr in dt.Rows)
        {
            // The first matching row wins, and the key is compared case-sensitively.
            if (dr[0].ToString() == key) return dr[1].ToString();
        }
        return "";
    }

    public static object GetCache(string key, string sql)
    {
        object o = HttpRuntime.Cache[key];
        if (o == null)
        {
            o = DBHelper.Instance.ExeDataSet(sql);
            // The entry expires five seconds from now. Only the key identifies it, so a second
            // call with the same key and different SQL gets the first result until it expires.
            HttpRuntime.Cache.Insert(key, o, null, DateTime.Now.AddSeconds(5), Cache.NoSlidingExpiration);
        }
        return o;
    }

    public static void Refresh()
    {
        ArrayList keys = new ArrayList();
        // The keys are copied first so that nothing is removed while the cache is being
        // enumerated. Every entry is removed, not only those made by GetCache.
        foreach (DictionaryEntry e in HttpRuntime.Cache) keys.Add(e.Key);
        foreach (string k in keys) HttpRuntime.Cache.Remove(k);
    }

    public static string GetCon()
    {
        return GetCon("connectionString");
    }

    public static string GetCon(string name)
    {
        // A name missing from connectionStrings throws instead of returning "".
        return ConfigurationManager.ConnectionStrings[name].ConnectionString;
    }

    public static bool IsUseAd
    {
        // Only the exact value "1" turns the switch on, and a missing key reads as "".
        get { return GetWebconfig("isusead") == "1"; }
    }

    public static bool IsSendmail
    {
        get { return GetWebconfig("issendmail") == "1"; }
    }

    public static string GetFullUrl(string path)
    {
        Uri u = HttpContext.Current.Request.Url;
        return u.Scheme + "://" + u.Authority + AppHelper.GetAppPath() + path;
    }

    public static void Sendmail(string to, string subject, string body)
    {
        if (GetWebconfig("isusenetsendmail") == "1")
            SendmailViaNet(to, subject, body);
        else
            SendmailViaEWS(to, subject, body);
    }

    public static void SendmailViaNet(string to, string subject, string body)
    {
        DataTable dt = ReadConfigXml("~/app_data/email.xml");
        MailMessage msg = new MailMessage();
        msg.From = new MailAddress(ReadConfigValue(dt, "mail"), ReadConfigValue(dt, "friendlyname"));
        msg.To.Add(to);
        msg.Subject = subject;
        msg.Body = body;
        msg.IsBodyHtml = true;
        // int.Parse throws when the port entry is missing or is not a number.
        SmtpClient client = new SmtpClient(ReadConfigValue(dt, "smtp"), int.Parse(ReadConfigValue(dt, "port")));
        client.EnableSsl = ReadConfigValue(dt, "isssl") == "1";
        client.UseDefaultCredentials = false;
        client.Credentials = new NetworkCredential(ReadConfigValue(dt, "username"), ReadConfigValue(dt, "password"));
        client.Send(msg);
    }

    public static void SendmailViaEWS(string to, string subject, string body)
    {
        DataTable dt = ReadConfigXml("~/app_data/email.xml");
        // The version name must match an ExchangeVersion member exactly, or Enum.Parse throws.
        ExchangeService service = new ExchangeService((ExchangeVersion)Enum.Parse(typeof(ExchangeVersion), ReadConfigValue(dt, "ews_exchangeversion")));
        service.Credentials = new WebCredentials(ReadConfigValue(dt, "ews_username"), ReadConfigValue(dt, "ews_password"), ReadConfigValue(dt, "ews_domain"));
        service.Url = new Uri(ReadConfigValue(dt, "ews_exchangewebservice"));
        EmailMessage message = new EmailMessage(service);
        message.Subject = subject;
        message.Body = new MessageBody(BodyType.HTML, body);
        message.ToRecipients.Add(to);
        // SendAndSaveCopy also keeps the message in the sender's Sent Items.
        message.SendAndSaveCopy();
    }
}

/// <summary>
/// AppHelper: the application's virtual root, ending with '/'.
/// </summary>
public class AppHelper
{
    public static string GetAppPath()
    {
        string p = HttpRuntime.AppDomainAppVirtualPath ?? "/";
        // A site at the root gives "/", and one under "/app" gives "/app/".
        return p.EndsWith("/") ? p : p + "/";
    }
}
