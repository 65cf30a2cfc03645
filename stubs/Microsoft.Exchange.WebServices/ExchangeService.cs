// Stand-in for the Exchange Web Services managed API (not the real library, which NuGet does not
// serve): only the members Helper.SendmailViaEWS uses, written from that caller. SendAndSaveCopy
// POSTs a real SOAP CreateItem request with Basic credentials to ExchangeService.Url and throws
// when the server does not answer Success.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace Microsoft.Exchange.WebServices.Data
{
    public enum ExchangeVersion { Exchange2007_SP1, Exchange2010, Exchange2010_SP1, Exchange2010_SP2, Exchange2013 }

    public enum BodyType { HTML, Text }

    public class WebCredentials
    {
        public WebCredentials(string username, string password, string domain)
        {
            UserName = string.IsNullOrEmpty(domain) ? username : domain + "\\" + username;
            Password = password;
        }
        internal string UserName, Password;
    }

    public class ExchangeService
    {
        public ExchangeService(ExchangeVersion requestedServerVersion) { RequestedServerVersion = requestedServerVersion; }
        public ExchangeVersion RequestedServerVersion { get; private set; }
        public WebCredentials Credentials { get; set; }
        public Uri Url { get; set; }
    }

    public class MessageBody
    {
        public MessageBody(BodyType bodyType, string text) { BodyType = bodyType; Text = text; }
        public BodyType BodyType { get; set; }
        public string Text { get; set; }
    }

    /// <summary>
    /// Holds plain address strings, whereas the library's EmailAddressCollection holds EmailAddress
    /// objects; calling Add with a string works in both.
    /// </summary>
    public class EmailAddressCollection : List<string> { }

    public class ServiceResponseException : Exception
    {
        /// <summary>
        /// Built from a message alone, unlike the library's ServiceResponseException, which is
        /// built from the service response and exposes its ErrorCode.
        /// </summary>
        public ServiceResponseException(string message) : base(message) { }
    }

    public class EmailMessage
    {
        static readonly XNamespace S = "http://schemas.xmlsoap.org/soap/envelope/", M = "http://schemas.microsoft.com/exchange/services/2006/messages", T = "http://schemas.microsoft.com/exchange/services/2006/types";
        readonly ExchangeService service;

        public EmailMessage(ExchangeService service) { this.service = service; ToRecipients = new EmailAddressCollection(); }
        public string Subject { get; set; }
        public MessageBody Body { get; set; }
        public EmailAddressCollection ToRecipients { get; private set; }

        public void SendAndSaveCopy()
        {
            if (service.Url == null) throw new InvalidOperationException("The Url property on the ExchangeService object must be set.");
            var message = new XElement(T + "Message", new XElement(T + "Subject", Subject ?? ""));
            if (Body != null) message.Add(new XElement(T + "Body", new XAttribute("BodyType", Body.BodyType), Body.Text ?? ""));
            message.Add(new XElement(T + "ToRecipients", ToRecipients.Select(a => new XElement(T + "Mailbox", new XElement(T + "EmailAddress", a)))));
            var envelope = new XElement(S + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", S), new XAttribute(XNamespace.Xmlns + "m", M), new XAttribute(XNamespace.Xmlns + "t", T),
                new XElement(S + "Header", new XElement(T + "RequestServerVersion", new XAttribute("Version", service.RequestedServerVersion))),
                new XElement(S + "Body", new XElement(M + "CreateItem", new XAttribute("MessageDisposition", "SendAndSaveCopy"),
                    new XElement(M + "SavedItemFolderId", new XElement(T + "DistinguishedFolderId", new XAttribute("Id", "sentitems"))),
                    new XElement(M + "Items", message))));
            byte[] data = Encoding.UTF8.GetBytes(new XDeclaration("1.0", "utf-8", null) + envelope.ToString(SaveOptions.DisableFormatting));

            var req = (HttpWebRequest)WebRequest.Create(service.Url);
            req.Method = "POST";
            req.ContentType = "text/xml; charset=utf-8";
            req.Headers["SOAPAction"] = "\"http://schemas.microsoft.com/exchange/services/2006/messages/CreateItem\"";
            if (service.Credentials != null)
                req.Headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(service.Credentials.UserName + ":" + service.Credentials.Password));
            req.ContentLength = data.Length;
            using (var rs = req.GetRequestStream()) rs.Write(data, 0, data.Length);

            XDocument answer;
            try
            {
                using (var resp = req.GetResponse()) using (var st = resp.GetResponseStream()) answer = XDocument.Load(st);
            }
            catch (WebException ex) when (ex.Response != null && ex.Response.ContentType != null && ex.Response.ContentType.Contains("xml"))
            {
                string fault;
                using (var st = ex.Response.GetResponseStream()) fault = (string)XDocument.Load(st).Descendants("faultstring").FirstOrDefault();
                throw new ServiceResponseException(fault ?? ex.Message);
            }
            var rm = answer.Descendants(M + "CreateItemResponseMessage").FirstOrDefault();
            if (rm == null) throw new ServiceResponseException("The response holds no CreateItemResponseMessage.");
            if ((string)rm.Attribute("ResponseClass") != "Success")
                throw new ServiceResponseException((string)rm.Element(M + "MessageText") ?? (string)rm.Element(M + "ResponseCode") ?? "CreateItem failed.");
        }
    }
}
