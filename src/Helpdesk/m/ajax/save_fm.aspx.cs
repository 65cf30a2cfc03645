/*
 * Handles the same request shape as save. It takes the "base64" field, decodes what follows the
 * first comma, stores it as a GUID-named .jpg under uploads in the current month's folder, and
 * writes the virtual path back. Input without a comma gets an empty response.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using System.Drawing.Imaging;

namespace helpdesk.m.ajax
{
    public class save_fm : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string imgdata = Request["base64"]??"";

            if (imgdata.Contains(","))
            {
                // Example: "data:image/jpeg;base64,QUJD" gives "QUJD". Any text after a second
                // comma is dropped.
                imgdata = imgdata.Split(',')[1];
                string url = processImg(imgdata);
                Response.Write(url);

            }
            else
                Response.Write("");

        }
        public string processImg(string imgdata)
        {
            string virtualDir = AppHelper.GetAppPath() + "uploads/" + DateTime.Now.ToString("yyyy-MM") + "/";
          
            //物理路径
            string physicalDir = System.Web.HttpContext.Current.Server.MapPath(virtualDir);
             
           // The month folder is created on first use. CreateDirectory also builds any missing
           // parent folders.
           if (!System.IO.Directory.Exists(physicalDir))
           {
               //创建目录
               System.IO.Directory.CreateDirectory(physicalDir);
           }

            byte[] imgBytes = Convert.FromBase64String(imgdata);
            

            // Because the GUID name is new each time, OpenOrCreate always creates a fresh file
            // here.
            string filename = Guid.NewGuid().ToString() + ".jpg";
            string file = virtualDir + filename;


            //存储 
            using (System.IO.FileStream fr = new System.IO.FileStream(Server.MapPath(file), System.IO.FileMode.OpenOrCreate))
            {
                 fr.Write(imgBytes, 0, imgBytes.Length);
                 fr.Flush();
            }
            return file;
        }
    }
}
