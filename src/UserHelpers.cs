/*
 * Signs users in and out, manages users_users rows, their roles and password resets, and gives
 * pages the current user. Login and LoginAd both end in SignIn, which puts the uid in the forms
 * cookie and writes "userinfo" through SetUserInfo. UserHelper then reads the uid from the
 * identity and the other fields from that cookie, rebuilding the cookie from the database when it
 * is missing. A password reset takes two steps: SendCode stores a code and mails a link, and
 * GetPwd accepts a new password only with that code.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI.WebControls;

/// <summary>
/// UserHelper: the signed-in user. The forms identity's name is the uid; the "userinfo" cookie
/// holds the user's names, department and avatar (url-encoded), written at sign-in.
/// </summary>
public class UserHelper
{
    static string Info(string key)
    {
        HttpCookie c = HttpContext.Current.Request.Cookies["userinfo"];
        // A missing cookie or field, for instance after the cookie was cleared, is rebuilt from
        // users_users for the current uid. With no such row, as with uid 0 when nobody is signed
        // in, the result is "".
        if (c == null || c[key] == null)
        {
            DataTable dt = UsersHelper.GetUserInfoById(GetUserId);
            if (dt.Rows.Count == 0) return "";
            c = UsersHelper.SetUserInfo(dt.Rows[0]);
        }
        return HttpUtility.UrlDecode(c[key]);
    }

    public static int GetUserId
    {
        get
        {
            int uid;
            HttpContext ctx = HttpContext.Current;
            // Gives 0 when the request is anonymous or the identity name is not a number.
            return ctx.Request.IsAuthenticated && int.TryParse(ctx.User.Identity.Name, out uid) ? uid : 0;
        }
    }

    public static string GetUserName
    {
        get { return Info("displayname"); }
    }

    public static string GetLoginName
    {
        get { return Info("username"); }
    }

    public static string GetDeptname
    {
        get { return Info("department"); }
    }

    /// <summary>Whether the signed-in user holds one of the ';'-separated roles.</summary>
    public static bool IsInAnyRoles(string rolelist)
    {
        // Passes the current user's roles in the ";a;b;" form that GetRoles builds.
        return RoleHelper.IsInAnyRoles(rolelist, UsersHelper.GetRoles(GetUserId));
    }
}

/// <summary>
/// UsersHelper: users_users, users_dept and users_roles; sign-in and password recovery.
/// Passwords are stored as MD5 hex.
/// </summary>
public class UsersHelper
{
    public static string Hash(string pwd)
    {
        // Yields the MD5 digest as uppercase hex, and null is hashed as the empty string.
        return FormsAuthentication.HashPasswordForStoringInConfigFile(pwd ?? "", "MD5");
    }

    public static HttpCookie SetUserInfo(DataRow dr)
    {
        HttpCookie c = new HttpCookie("userinfo");
        // Each key must be a column of the row, or the indexer throws.
        foreach (string k in new string[] { "uid", "username", "displayname", "department", "avtor" })
            c[k] = HttpUtility.UrlEncode(dr[k].ToString());
        c.HttpOnly = true;
        // Setting the cookie on the request too lets Info read the new values in this same
        // request, before the browser sends the cookie back.
        HttpContext.Current.Request.Cookies.Set(c);
        HttpContext.Current.Response.Cookies.Set(c);
        return c;
    }

    static int SignIn(object uid)
    {
        // A null uid from a failed lookup signs nobody in and returns 0.
        if (uid == null) return 0;
        DataTable dt = GetUserInfoById(Convert.ToInt32(uid));
        // false makes the forms cookie last only for the browser session.
        FormsAuthentication.SetAuthCookie(uid.ToString(), false);
        SetUserInfo(dt.Rows[0]);
        return Convert.ToInt32(uid);
    }

    /// <summary>The uid when the name and password fit an enabled user, else 0.</summary>
    public static int Login(string username, string pwd)
    {
        // The stored hash is what gets compared, and a NULL isenable counts as enabled.
        return SignIn(DBHelper.Instance.ExeScalar("select uid from users_users where username=@username and password=@password and isnull(isenable,1)=1",
            new SqlParameter("@username", username), new SqlParameter("@password", Hash(pwd))));
    }

    /// <summary>Signs in a user the directory has accepted, making the local user when missing.</summary>
    public static int LoginAd(string username)
    {
        object uid = DBHelper.Instance.ExeScalar("select uid from users_users where username=@username", new SqlParameter("@username", username));
        if (uid == null)
        {
            // A user created here gets a random GUID as the password, so nobody knows its local
            // password.
            uid = AddUser(username, Guid.NewGuid().ToString(), username, "", "", "", "", "", "", "", "", "", "", "", "");
        }
        return SignIn(uid);
    }

    public static void Logout()
    {
        FormsAuthentication.SignOut();
        HttpCookie c = new HttpCookie("userinfo");
        // A cookie that has already expired makes the browser drop "userinfo".
        c.Expires = DateTime.Now.AddDays(-1);
        HttpContext.Current.Response.Cookies.Set(c);
    }

    /// <summary>The new uid, or 0 when the user name exists.</summary>
    public static int AddUser(string username, string password, string displayname, string office, string fax, string tel, string email, string department, string avtor, string sex, string title, string staffcode, string intro, string mobile, string company)
    {
        object id = DBHelper.Instance.ExeScalar(@"if exists(select * from users_users where username=@username) select 0
else begin insert into users_users(username,password,displayname,office,fax,tel,email,department,avtor,sex,title,staffcode,intro,mobile,company,isenable,createdate)
values(@username,@password,@displayname,@office,@fax,@tel,@email,@department,@avtor,@sex,@title,@staffcode,@intro,@mobile,@company,1,getdate()) select SCOPE_IDENTITY() end",
            new SqlParameter("@username", username), new SqlParameter("@password", Hash(password)), new SqlParameter("@displayname", displayname),
            new SqlParameter("@office", office), new SqlParameter("@fax", fax), new SqlParameter("@tel", tel), new SqlParameter("@email", email),
            new SqlParameter("@department", department), new SqlParameter("@avtor", avtor), new SqlParameter("@sex", sex), new SqlParameter("@title", title),
            new SqlParameter("@staffcode", staffcode), new SqlParameter("@intro", intro), new SqlParameter("@mobile", mobile), new SqlParameter("@company", company));
        // SCOPE_IDENTITY returns a decimal and the exists branch returns 0, and both are converted
        // here.
        return Convert.ToInt32(id);
    }

    /// <summary>The password changes only when one is given.</summary>
    public static void UpdateUser(int uid, string username, string password, string email, string department, string displayname, string tel, string fax, string office, string title, string staffcode, string avtor, string sex, string intro, string mobile, string company)
    {
        // The hash is computed even for an empty password but is applied only when @password is
        // not ''. An empty or null company likewise leaves the stored value unchanged.
        DBHelper.Instance.ExeNonquery(@"update users_users set email=@email,department=@department,displayname=@displayname,tel=@tel,fax=@fax,office=@office,title=@title,
staffcode=@staffcode,avtor=@avtor,sex=@sex,intro=@intro,mobile=@mobile where uid=@uid;
if @password<>'' update users_users set password=@hash where uid=@uid; if @company<>'' update users_users set company=@company where uid=@uid",
            new SqlParameter("@uid", uid), new SqlParameter("@password", password ?? ""), new SqlParameter("@hash", Hash(password)), new SqlParameter("@email", email),
            new SqlParameter("@department", department), new SqlParameter("@displayname", displayname), new SqlParameter("@tel", tel), new SqlParameter("@fax", fax),
            new SqlParameter("@office", office), new SqlParameter("@title", title), new SqlParameter("@staffcode", staffcode), new SqlParameter("@avtor", avtor),
            new SqlParameter("@sex", sex), new SqlParameter("@intro", intro), new SqlParameter("@mobile", mobile), new SqlParameter("@company", company ?? ""));
        // When the edited user is the one signed in, the cookie is rewritten so the names and
        // department on pages change at once.
        if (uid == UserHelper.GetUserId)
        {
            DataTable dt = GetUserInfoById(uid);
            if (dt.Rows.Count > 0) SetUserInfo(dt.Rows[0]);
        }
    }

    public static void DeleteUser(int uid)
    {
        // Both deletes run in one batch, so no role links remain for the removed uid.
        DBHelper.Instance.ExeNonquery("delete from users_users where uid=@uid; delete from users_usersinroles where uid=@uid", new SqlParameter("@uid", uid));
    }

    public static DataTable GetUserInfoById(int uid)
    {
        return DBHelper.Instance.ExeDataSet("select * from users_users where uid=@uid", new SqlParameter("@uid", uid)).Tables[0];
    }

    public static void BindDept(DropDownList ddl, bool all)
    {
        ddl.DataSource = DBHelper.Instance.ExeDataSet("select catname from users_dept order by orderid, id");
        ddl.DataTextField = "catname";
        ddl.DataValueField = "catname";
        ddl.DataBind();
        // The blank first item is inserted after DataBind, so binding does not remove it.
        if (all) ddl.Items.Insert(0, new ListItem("", ""));
    }

    public static DataTable GetAllRoles()
    {
        return DBHelper.Instance.ExeDataSet("select id, rolename, roletype from users_roles order by id").Tables[0];
    }

    /// <summary>The user's roles as ";role1;role2;".</summary>
    public static string GetRoles(int uid)
    {
        string roles = ";";
        // A leading ';' is followed by each name and a ';', so the roles admin and sales give
        // ";admin;sales;" and no roles give ";".
        foreach (DataRow dr in DBHelper.Instance.ExeDataSet("select rolename from users_usersinroles where uid=@uid", new SqlParameter("@uid", uid)).Tables[0].Rows) roles += dr["rolename"] + ";";
        return roles;
    }

    /// <summary>Sets the user's roles to the checked ones: the form's "_roles", comma-joined (null when none is checked).</summary>
    public static void SetRoles(int uid, string roles)
    {
        // All current roles are removed first, so the call replaces the whole set, and
        // "admin,,sales" then inserts two rows.
        DBHelper.Instance.ExeNonquery("delete from users_usersinroles where uid=@uid", new SqlParameter("@uid", uid));
        foreach (string r in (roles ?? "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            DBHelper.Instance.ExeNonquery("insert into users_usersinroles(uid,rolename) values(@uid,@rolename)", new SqlParameter("@uid", uid), new SqlParameter("@rolename", r));
    }

    /// <summary>Mails a link with a new code to the user with this e-mail; false when there is none.</summary>
    public static bool SendCode(string email)
    {
        if (string.IsNullOrEmpty(email)) return false;
        // top 1 picks a single user when several share the e-mail.
        object uid = DBHelper.Instance.ExeScalar("select top 1 uid from users_users where email=@email", new SqlParameter("@email", email));
        if (uid == null) return false;
        // The code is 32 hex digits, and a new request overwrites the previous code, so only the
        // latest link works.
        string code = Guid.NewGuid().ToString("N");
        DBHelper.Instance.ExeNonquery("update users_users set pwdcode=@code where uid=@uid", new SqlParameter("@code", code), new SqlParameter("@uid", uid));
        string url = Helper.GetFullUrl("chagepwd.aspx?uid=" + uid + "&code=" + code);
        Helper.Sendmail(email, "密码找回", "请点击以下链接设置新密码: <a href=\"" + url + "\">" + url + "</a>");
        return true;
    }

    /// <summary>Sets the new password when the mailed code fits; the code is then used up.</summary>
    public static bool GetPwd(int uid, string code, string npwd)
    {
        if (string.IsNullOrEmpty(code) || string.IsNullOrEmpty(npwd)) return false;
        // A wrong code matches no row and the method returns false, and clearing pwdcode in the
        // same statement makes a second use fail.
        return DBHelper.Instance.ExeNonquery("update users_users set password=@password, pwdcode=null where uid=@uid and pwdcode=@code",
            new SqlParameter("@password", Hash(npwd)), new SqlParameter("@uid", uid), new SqlParameter("@code", code)) > 0;
    }
}
