/*
 * Resizes a posted image to the width given in the query string (120 by default) and saves it
 * under a .jpg name in a folder chosen by the sessionValue query value. A name already taken on
 * disk gets a numbered suffix. The saved name goes into session, and a startup script then calls
 * the parent window's bindImages().
 */
using MethodExtensions;
using Obout.ComboBox;
using System;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Utils;
using ZAdmin;

public partial class UploadImage : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {

    }
    protected void btnUploadThumbnail_Click(object sender, EventArgs e)
    {
        int desiredWidth = 120;
        string sessionValue = "temp";
        if (!string.IsNullOrEmpty(Request.QueryString["desiredWidth"]))
        {
            desiredWidth = Request.QueryString["desiredWidth"].Trim().ToInt32();
        }
        // Only the value gallery selects assets/galleries; any other or missing value keeps
        // assets/a.
        sessionValue = "assets/a";
        if (Request.QueryString["sessionValue"] == "gallery")
        {
            sessionValue = "assets/galleries";
        }

        if (!fuThumbnail.HasFile)
        {
            JavaScript.Alert("Please select image to upload.", this.Page);
            return;
        }
        if (!Imaging.IsImageExtension(fuThumbnail.FileName))
        {
            JavaScript.Alert("File you want to upload is neither JPG, PNG or GIF format.", this.Page);
            return;
        }
        string fileName = fuThumbnail.FileName;

        byte[] byteArray = Imaging.ResizeImageWithAspect(desiredWidth, fuThumbnail.FileBytes, fileName, Server.MapPath("~/temp/"), false);

        string virtualPath = sessionValue.Trim().Slash();
        string fnameNoext = Path.GetFileNameWithoutExtension(fileName);
        string fname = fnameNoext + ".jpg";
        // Counts up to the first free name: for photo.png, if photo.jpg exists it tries
        // photo(1).jpg, then photo(2).jpg and so on.
        if (File.Exists(Server.MapPath("~" + virtualPath + fnameNoext + ".jpg")))
        {
            int number = 1;
            while (File.Exists(Server.MapPath("~" + virtualPath + fnameNoext + "(" + number.ToString() + ").jpg")))
            {
                number++;
            }
            fname = fnameNoext + "(" + number.ToString() + ").jpg";
        }
        virtualPath = "~" + virtualPath + fname;
            // CreateNew throws if the file already exists, so the name chosen above must still be
            // free when this runs.
            using (FileStream fs = new FileStream(Server.MapPath(virtualPath), FileMode.CreateNew, FileAccess.ReadWrite))
        {
            fs.Write(byteArray, 0, byteArray.Length);
        }



        Session["uploaded_pic"] = fname;
        string upl_img_ext = Request.QueryString["sessionValue"].NullToEmptyString();
        Session["uploaded_pic_ext"] = upl_img_ext;


        // Runs after the response loads, so this page must sit in a frame whose parent defines
        // bindImages().
        ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "bindImages", "parent.bindImages();", true);

    }
}
