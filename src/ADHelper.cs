/*
 * Finds user accounts in an LDAP directory and checks a password by binding as the account that
 * was found. Find builds an escaped sAMAccountName filter under a configured server and base path,
 * and binds with the service account from appSettings. SearchAdUsers turns each hit into an
 * ADUserInfo, and LoginByAccount tries the base paths listed in app_data/ad.xml.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.DirectoryServices;
using System.IO;
using System.Web;

public class ADUserInfo
{
    /// <summary>
    /// Every field starts as "", so a user without an attribute never shows null.
    /// </summary>
    public string Username = "", City = "", Office = "", Tel = "", Fax = "", Email = "", Title = "", Department = "", Company = "", DisplayName = "", Mobile = "";
}

public class ADHelper
{
    /// <summary>
    /// Only these attributes are loaded, so Get returns "" for any other attribute name.
    /// </summary>
    static readonly string[] Attrs = { "sAMAccountName", "l", "physicalDeliveryOfficeName", "telephoneNumber", "facsimileTelephoneNumber", "mail", "title", "department", "company", "displayName", "mobile" };

    static DirectoryEntry Entry(string path, string user, string pwd)
    {
        return new DirectoryEntry("LDAP://" + ConfigurationManager.AppSettings["ad_server"] + "/" + path, user, pwd);
    }

    static SearchResultCollection Find(string path, string name)
    {
        // The backslash is escaped first so that the backslashes added by the later escapes are
        // not doubled, and "a*b" becomes "a\2ab". An empty name becomes "*", which matches every
        // user.
        string f = name == "" ? "*" : name.Replace("\\", "\\5c").Replace("*", "\\2a").Replace("(", "\\28").Replace(")", "\\29").Replace("\0", "\\00");
        DirectorySearcher s = new DirectorySearcher(Entry(path, ConfigurationManager.AppSettings["ad_user"], ConfigurationManager.AppSettings["ad_password"]),
            "(&(objectClass=user)(sAMAccountName=" + f + "))", Attrs, SearchScope.Subtree);
        return s.FindAll();
    }

    static string Get(SearchResult r, string a)
    {
        // A multi-valued attribute gives only its first value, and a missing one gives "".
        return r.Properties.Contains(a) && r.Properties[a].Count > 0 ? r.Properties[a][0].ToString() : "";
    }

    public static List<ADUserInfo> SearchAdUsers(string name, string path)
    {
        List<ADUserInfo> list = new List<ADUserInfo>();
        foreach (SearchResult r in Find(path, name))
            list.Add(new ADUserInfo { Username = Get(r, "sAMAccountName"), City = Get(r, "l"), Office = Get(r, "physicalDeliveryOfficeName"), Tel = Get(r, "telephoneNumber"), Fax = Get(r, "facsimileTelephoneNumber"), Email = Get(r, "mail"), Title = Get(r, "title"), Department = Get(r, "department"), Company = Get(r, "company"), DisplayName = Get(r, "displayName"), Mobile = Get(r, "mobile") });
        return list;
    }

    public static bool LoginByAccount(string name, string pwd)
    {
        if (name == "") return false;
        foreach (string line in File.ReadAllLines(HttpContext.Current.Server.MapPath("~/app_data/ad.xml")))
        {
            string[] a = line.Split(';');
            // Each line is ';'-separated with the base path in its second field, and a line
            // without one is skipped.
            if (a.Length < 2 || a[1].Trim() == "") continue;
            foreach (SearchResult r in Find(a[1].Trim(), name))
            {
                // Both branches return, so only the first match found is ever tried.
                try
                {
                    string dn = r.Path.Substring(r.Path.IndexOf('/', 7) + 1);
                    // RefreshCache forces a bind with the DN and the given password, and it throws
                    // when the directory refuses them.
                    Entry(dn, dn, pwd).RefreshCache();
                    return true;
                }
                catch (Exception) { return false; }
            }
        }
        return false;
    }
}
