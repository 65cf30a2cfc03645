/*
 * Saves the first uploaded file under uploads/<year-month>/ in the application path with a GUID
 * name, provided its extension is in the allow_ext list from app_data/allow_ext.xml. It then
 * answers with a JSON-RPC style object that holds the original name and the saved path.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Net.Mail;
using System.IO;

namespace quote.quote.Ajax
{
    public partial class _uploadFileToDisk : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string path = AppHelper.GetAppPath() + "uploads/" + System.DateTime.Now.ToString("yyyy-MM")+"/";
            string dirPath = HttpContext.Current.Server.MapPath(path);      //服务器路径
            if (!Directory.Exists(dirPath))//如果不存在
            {
                Directory.CreateDirectory(dirPath);
            }
            HttpFileCollection uploadFiles = HttpContext.Current.Request.Files;

            string fileName = System.IO.Path.GetFileName(uploadFiles[0].FileName);
            string extension = System.IO.Path.GetExtension(uploadFiles[0].FileName);
            string allow_ext = Helper.ReadConfigValue(Helper.ReadConfigXml("~/app_data/allow_ext.xml"), "allow_ext");
            // Both sides are wrapped in commas and lowercased so only whole entries match: with a
            // list '.jpg,.png', '.JPG' passes and '.jp' fails. Rejected files get an empty
            // response.
            if (!("," + allow_ext.ToLower() + ",").Contains("," + extension.ToLower() + ","))
            {
            }
            else
            {
                string filenewname = Guid.NewGuid().ToString() + extension;
                string savepath = dirPath + filenewname;

                uploadFiles[0].SaveAs(savepath);
                string json = "{\"jsonrpc\" : \"2.0\", \"result\" :\"" + HttpContext.Current.Server.HtmlEncode(fileName) + "\", \"id\" : \"" + HttpContext.Current.Server.HtmlEncode(path + filenewname) + "\"}";

                HttpContext.Current.Response.Write(json);
            }


        }
    }
}
