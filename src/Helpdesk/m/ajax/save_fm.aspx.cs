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
                imgdata = imgdata.Split(',')[1];
                string url = processImg(imgdata);
                Response.Write(url);

            }
            else
                Response.Write("");

        }
        public string processImg(string imgdata)
        {
            StringBuilder savepath = new StringBuilder();
            string savepath1 = AppHelper.GetAppPath() + "uploads/" + DateTime.Now.ToString("yyyy-MM") + "/";
          
            //物理路径
            string savepath2 = System.Web.HttpContext.Current.Server.MapPath(savepath1);
             
           if (!System.IO.Directory.Exists(savepath2))
           {
               //创建目录
               System.IO.Directory.CreateDirectory(savepath2);
           }

            string imgdatanew = imgdata;

            byte[] _imgdata = Convert.FromBase64String(imgdatanew);
            

            string filename = Guid.NewGuid().ToString() + ".jpg";
            string file = savepath1 + filename;


            //存储 
            using (System.IO.FileStream fr = new System.IO.FileStream(Server.MapPath(file), System.IO.FileMode.OpenOrCreate))
            {
                 fr.Write(_imgdata, 0, _imgdata.Length);
                 fr.Flush();
            }
            return file;
        }
    }
}
