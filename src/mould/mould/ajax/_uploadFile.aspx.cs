/*
 * Attachment endpoint chosen by t. del removes an attachments row and its file, get lists a guid's
 * attachments as JSON, and every other request saves the first uploaded file. Saved files go into
 * a folder per year and month under a guid name. Their metadata is recorded through
 * AttachHelper.AddAttach, and a JSON summary is written back.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace mould.mould.ajax
{
    public partial class _uploadFile : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            var t = Request["t"];

            if (t == "del")
            {
                // A missing or non-numeric id makes int.Parse throw.
                DeleteFile( int.Parse(Request["id"]));
            }
            else if (t == "get")
            {
                GetFile(Request["guid"]);
            }
            else
                SaveFile();

        }

        public void GetFile(string guid)
        {
            // CONVERT style 120 gives yyyy-mm-dd hh:mi:ss, and nvarchar(16) cuts that to the
            // minute.
            var sql = @"select id, opname,  CONVERT(nvarchar(16),opdate,120) as opdate, filename,filepath from attachments where guid='"+(guid ?? "").Replace("'", "''")+"' ";

            var ds= DBHelper.Instance.ExeDataSet(sql);

            var json = JsonHelper.DataTableToJson(ds.Tables[0]);

            Response.Write(json);
        }

        /// <summary>
        /// When delHard is true, the physical file is deleted before the row. Page_Load always uses
        /// the default true.
        /// </summary>
        public void DeleteFile(int  id  ,  bool delHard=true)
        {
            if (delHard)
            {
                var path = DBHelper.Instance.ExeScalar(" select filepath from attachments where id=" + id)?.ToString() ?? "";

                System.IO.File.Delete(Server.MapPath(path));
            }

             DBHelper.Instance.ExeNonquery(" delete from attachments where id=" + id);

        }

        private void SaveFile()
        {
            
                // The folder name comes from the upload's year and month, and it is created on
                // first use.
                string path =AppHelper.GetAppPath() + "uploads/" + DateTime.Now.ToString("yyyy-MM") + "/";
                string filepath = HttpContext.Current.Server.MapPath(path);
           
                if (!System.IO.Directory.Exists(filepath))
                {
                    System.IO.Directory.CreateDirectory(filepath);
                }
                var files = HttpContext.Current.Request.Files;
                // Only the first file in the request is handled.
                string shortname = System.IO.Path.GetFileName(files[0].FileName);
                string ext = System.IO.Path.GetExtension(files[0].FileName);

                var allowext = Helper.ReadConfigValue(Helper.ReadConfigXml("~/app_data/allow_ext.xml"), "allow_ext").ToString().ToLower();
                // Wrapping both sides in commas forces a whole-entry match. For example, with
                // .pdf,.docx allowed, .doc is rejected because ",.doc," is not in ",.pdf,.docx,".
                // A rejected file returns without writing a response.
                if (!("," + allowext + ",").Contains("," + ext.ToLower() + ",")) {

                    return;
                }

                // The stored name is a guid plus the original extension; the original name
                // survives only in shortname, which goes to the record and the response.
                string filename = Guid.NewGuid().ToString() + ext;
                string fullfilepath = filepath + filename;
                files[0].SaveAs(fullfilepath);

                int opuid = UserHelper.GetUserId;
                string opname = UserHelper.GetUserName;
                string opdate = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
                string guid = HttpContext.Current.Request["guid"];
                // On this path t is any value other than del or get, and it is passed to AddAttach
                // together with the guid.
                string t = HttpContext.Current.Request["t"];

                string id = AttachHelper.AddAttach(opuid, opname, opdate, shortname, path + filename ,t, guid);
                
                // The JSON is built by hand: filename and path are HTML-encoded, while opname and
                // opdate are inserted as they are.
                string results = "{\"id\" : \"" + id + "\", \"filename\" :\"" + HttpContext.Current.Server.HtmlEncode(shortname) + "\", \"path\" : \"" + HttpContext.Current.Server.HtmlEncode(path + filename)
                    +"\", \"username\":\"" + opname + "\",\"dt\":\"" + opdate + "\" }";

                HttpContext.Current.Response.Write(results);
           
        }
    }
}
