using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;

/// <summary>
/// PageTreeHelper: the category tree of one types. Each row keeps its pid, its path of ids
/// (".2.7." for node 7 under node 2) and its fullcatname ("/Metal/Bolts").
/// </summary>
public class PageTreeHelper
{
    public static DataSet GetPageTreeData(string types)
    {
        return DBHelper.Instance.ExeDataSet("select * from category where types=@types and isnull(isdeleted,0)=0 order by orderid, id", new SqlParameter("@types", types));
    }

    public static DataTable GetPageTreeDataTable(string types)
    {
        return GetPageTreeData(types).Tables[0];
    }

    /// <summary>Fills the list with the root ("0") and every node under its parent, indented by depth.</summary>
    public static void CreateLevelDropDown(DropDownList ddl, DataTable dt)
    {
        ddl.Items.Clear();
        ddl.Items.Add(new ListItem("根目录", "0"));
        AddLevel(ddl, dt, "0", 1);
    }

    static void AddLevel(DropDownList ddl, DataTable dt, string pid, int depth)
    {
        foreach (DataRow dr in dt.Select("pid=" + pid, "orderid, id"))
        {
            ddl.Items.Add(new ListItem(new string('　', depth) + "├ " + dr["catname"], dr["id"].ToString()));
            AddLevel(ddl, dt, dr["id"].ToString(), depth + 1);
        }
    }

    /// <summary>Adds a child of pid (0 for the root) and returns its id.</summary>
    public static object AddTree(int pid, string catname, string types)
    {
        return DBHelper.Instance.ExeScalar(@"declare @path nvarchar(1000), @fullcatname nvarchar(1000), @id int
set @path='.' set @fullcatname=''
select @path=path, @fullcatname=fullcatname from category where id=@pid
insert into category(pid,catname,types,orderid,isdeleted) values(@pid,@catname,@types,0,0)
set @id=SCOPE_IDENTITY()
update category set path=@path+convert(nvarchar(20),@id)+'.', fullcatname=@fullcatname+'/'+@catname, orderid=@id where id=@id
select @id",
            new SqlParameter("@pid", pid), new SqlParameter("@catname", catname), new SqlParameter("@types", types));
    }

    /// <summary>Renames the node; its fullcatname and those of its descendants follow.</summary>
    public static void UpdateTreeName(string catname, int id, string types)
    {
        DBHelper.Instance.ExeNonquery(@"declare @path nvarchar(1000), @old nvarchar(1000), @new nvarchar(1000)
select @path=path, @old=fullcatname from category where id=@id
set @new=substring(@old,1,len(@old)-charindex('/',reverse(@old)))+'/'+@catname
update category set catname=@catname where id=@id
update category set fullcatname=@new+substring(fullcatname,len(@old)+1,1000) where types=@types and path like @path+'%'",
            new SqlParameter("@catname", catname), new SqlParameter("@id", id), new SqlParameter("@types", types));
    }

    /// <summary>Deletes the node and its descendants.</summary>
    public static void DelTree(int id, string types)
    {
        DBHelper.Instance.ExeNonquery(@"declare @path nvarchar(1000)
select @path=path from category where id=@id
delete from category where types=@types and (id=@id or path like @path+'%')",
            new SqlParameter("@id", id), new SqlParameter("@types", types));
    }
}
