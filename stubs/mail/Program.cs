// Stand-in for a mail server (not a real one), for the site's start and its tests: an SMTP server
// (no TLS, any AUTH LOGIN/PLAIN credentials accepted) and an Exchange Web Services endpoint that
// takes SOAP CreateItem requests, both on 127.0.0.1. Every message received is kept as a file in
// <maildir>: smtp-<ticks>.eml (envelope lines, then the raw message) or ews-<ticks>.txt.
// Usage: dotnet MailStub.dll <smtpPort> <ewsPort> <maildir>
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml.Linq;

int smtpPort = int.Parse(args[0]), ewsPort = int.Parse(args[1]);
string dir = Path.GetFullPath(args[2]);
Directory.CreateDirectory(dir);
object fileLock = new object();

void Keep(string prefix, string ext, string text, Encoding enc)
{
    lock (fileLock)
    {
        long t = DateTime.UtcNow.Ticks;
        while (File.Exists(Path.Combine(dir, $"{prefix}-{t}.{ext}"))) t++;
        string tmp = Path.Combine(dir, $".{prefix}-{t}.tmp");
        File.WriteAllText(tmp, text, enc);
        File.Move(tmp, Path.Combine(dir, $"{prefix}-{t}.{ext}"));
    }
}

var smtp = new TcpListener(IPAddress.Loopback, smtpPort);
smtp.Start();
var ews = new HttpListener();
ews.Prefixes.Add($"http://127.0.0.1:{ewsPort}/");
ews.Start();
Console.WriteLine($"mail stand-in: smtp 127.0.0.1:{smtpPort}, ews http://127.0.0.1:{ewsPort}/, maildir {dir}");

_ = Task.Run(async () =>
{
    while (true)
    {
        var ctx = await ews.GetContextAsync();
        _ = Task.Run(() => { try { Ews(ctx); } catch (Exception ex) { Console.Error.WriteLine(ex); try { ctx.Response.Abort(); } catch { } } });
    }
});
while (true)
{
    var client = await smtp.AcceptTcpClientAsync();
    _ = Task.Run(() => { try { Smtp(client); } catch (Exception ex) { Console.Error.WriteLine(ex.Message); } finally { client.Dispose(); } });
}

void Smtp(TcpClient client)
{
    var stream = client.GetStream();
    var r = new StreamReader(stream, Encoding.Latin1);
    var w = new StreamWriter(stream, Encoding.Latin1) { NewLine = "\r\n", AutoFlush = true };
    string from = null, user = "";
    var rcpt = new List<string>();
    string B64(string s) { try { return Encoding.UTF8.GetString(Convert.FromBase64String(s.Trim())); } catch { return null; } }
    w.WriteLine("220 127.0.0.1 ESMTP mail stand-in");
    string line;
    while ((line = r.ReadLine()) != null)
    {
        // Commands are matched on their first four letters only, so any line that starts with
        // MAIL, for example, is taken as MAIL whatever follows.
        string verb = (line.Length >= 4 ? line[..4] : line).ToUpperInvariant(), arg = line.Length > 4 ? line[4..].Trim() : "";
        switch (verb)
        {
            case "EHLO": w.WriteLine("250-127.0.0.1\r\n250-AUTH LOGIN PLAIN\r\n250-8BITMIME\r\n250 OK"); break;
            case "HELO": w.WriteLine("250 127.0.0.1"); break;
            case "AUTH":
                var a = arg.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                string mech = a.Length > 0 ? a[0].ToUpperInvariant() : "";
                if (mech == "LOGIN")
                {
                    if (a.Length > 1) user = B64(a[1]);
                    else { w.WriteLine("334 VXNlcm5hbWU6"); user = B64(r.ReadLine() ?? ""); }
                    w.WriteLine("334 UGFzc3dvcmQ6"); r.ReadLine();
                }
                else if (mech == "PLAIN")
                {
                    string ir = a.Length > 1 ? a[1] : null;
                    if (ir == null) { w.WriteLine("334 "); ir = r.ReadLine() ?? ""; }
                    var parts = (B64(ir) ?? "").Split('\0');
                    user = parts.Length > 1 ? parts[1] : null;
                }
                else { w.WriteLine("504 mechanism not supported"); break; }
                w.WriteLine(user == null ? "501 bad encoding" : "235 authenticated");
                user ??= "";
                break;
            case "MAIL":
                from = Addr(arg); rcpt.Clear(); w.WriteLine("250 OK"); break;
            case "RCPT":
                if (from == null) { w.WriteLine("503 MAIL first"); break; }
                rcpt.Add(Addr(arg)); w.WriteLine("250 OK"); break;
            case "DATA":
                if (rcpt.Count == 0) { w.WriteLine("503 RCPT first"); break; }
                w.WriteLine("354 end with <CRLF>.<CRLF>");
                var sb = new StringBuilder($"X-Stub-User: {user}\r\nX-Stub-From: {from}\r\nX-Stub-To: {string.Join(", ", rcpt)}\r\n");
                while ((line = r.ReadLine()) != null && line != ".") sb.Append(line.StartsWith('.') ? line[1..] : line).Append("\r\n");
                if (line == null) return;
                Keep("smtp", "eml", sb.ToString(), Encoding.Latin1);
                from = null; rcpt.Clear();
                w.WriteLine("250 OK queued");
                break;
            case "RSET": from = null; rcpt.Clear(); w.WriteLine("250 OK"); break;
            case "NOOP": w.WriteLine("250 OK"); break;
            case "QUIT": w.WriteLine("221 bye"); return;
            default: w.WriteLine("502 command not implemented"); break;
        }
    }
}

static string Addr(string arg)
{
    int i = arg.IndexOf(':');
    string s = i < 0 ? arg : arg[(i + 1)..].Trim();
    int lt = s.IndexOf('<'), gt = s.IndexOf('>');
    return lt >= 0 && gt > lt ? s[(lt + 1)..gt] : s.Split(' ')[0];
}

void Ews(HttpListenerContext ctx)
{
    var req = ctx.Request;
    var res = ctx.Response;
    void Answer(int status, string xml)
    {
        res.StatusCode = status;
        res.ContentType = "text/xml; charset=utf-8";
        var b = Encoding.UTF8.GetBytes(xml);
        res.ContentLength64 = b.Length;
        res.OutputStream.Write(b);
        res.Close();
    }
    // Any Basic user name is accepted and the password is never compared; a header that is not
    // Basic, or is not valid Base64, gets 401, so NTLM or Negotiate, which Exchange also offers,
    // never succeed here.
    string auth = req.Headers["Authorization"], user = null;
    if (auth != null && auth.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
    {
        try { user = Encoding.UTF8.GetString(Convert.FromBase64String(auth[6..].Trim())).Split(':')[0]; } catch { }
    }
    if (user == null)
    {
        res.AddHeader("WWW-Authenticate", "Basic realm=\"EWS\"");
        res.StatusCode = 401;
        res.Close();
        return;
    }
    if (req.HttpMethod != "POST") { res.StatusCode = 405; res.Close(); return; }
    XNamespace s = "http://schemas.xmlsoap.org/soap/envelope/", m = "http://schemas.microsoft.com/exchange/services/2006/messages", t = "http://schemas.microsoft.com/exchange/services/2006/types";
    string Fault(string text) => $"<s:Envelope xmlns:s=\"{s}\"><s:Body><s:Fault><faultcode>s:Client</faultcode><faultstring>{System.Security.SecurityElement.Escape(text)}</faultstring></s:Fault></s:Body></s:Envelope>";
    XDocument doc;
    try { doc = XDocument.Load(req.InputStream); }
    catch (Exception ex) { Answer(500, Fault("Request is not valid XML: " + ex.Message)); return; }
    var create = doc.Root?.Element(s + "Body")?.Element(m + "CreateItem");
    if (create == null) { Answer(500, Fault("Only CreateItem is served by this stand-in.")); return; }
    string version = (string)doc.Root.Element(s + "Header")?.Element(t + "RequestServerVersion")?.Attribute("Version") ?? "";
    string disposition = (string)create.Attribute("MessageDisposition") ?? "";
    var items = new List<string>();
    foreach (var msg in create.Element(m + "Items")?.Elements(t + "Message") ?? [])
    {
        var to = msg.Element(t + "ToRecipients")?.Descendants(t + "EmailAddress").Select(e => e.Value).ToList() ?? [];
        string cls = "Success", code = "NoError";
        // A message with no recipients fails only when MessageDisposition is not SaveOnly;
        // otherwise the recipient addresses are kept without any check of their form.
        if (to.Count == 0 && disposition != "SaveOnly") { cls = "Error"; code = "ErrorInvalidRecipients"; }
        else
        {
            var body = msg.Element(t + "Body");
            Keep("ews", "txt", $"User: {user}\nVersion: {version}\nDisposition: {disposition}\nTo: {string.Join(", ", to)}\nSubject: {(string)msg.Element(t + "Subject")}\nBodyType: {(string)body?.Attribute("BodyType")}\n\n{body?.Value}", new UTF8Encoding(false));
        }
        items.Add($"<m:CreateItemResponseMessage ResponseClass=\"{cls}\">{(cls == "Success" ? "" : "<m:MessageText>At least one recipient is required.</m:MessageText>")}<m:ResponseCode>{code}</m:ResponseCode><m:Items/></m:CreateItemResponseMessage>");
    }
    if (items.Count == 0) { Answer(500, Fault("CreateItem holds no Message.")); return; }
    // ServerVersionInfo always claims major version 15 with zero build numbers, whatever Version
    // the request named, whereas a real server reports its own build.
    Answer(200, $"<?xml version=\"1.0\" encoding=\"utf-8\"?><s:Envelope xmlns:s=\"{s}\"><s:Header><h:ServerVersionInfo xmlns:h=\"{t}\" MajorVersion=\"15\" MinorVersion=\"0\" MajorBuildNumber=\"0\" MinorBuildNumber=\"0\"/></s:Header><s:Body><m:CreateItemResponse xmlns:m=\"{m}\" xmlns:t=\"{t}\"><m:ResponseMessages>{string.Concat(items)}</m:ResponseMessages></m:CreateItemResponse></s:Body></s:Envelope>");
}
