/*
 * Writes the string form of the session entry xmlcontent_preview into the response as is, and
 * writes nothing when that entry is absent.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class z_admin_modules_XmlContentPreview : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["xmlcontent_preview"] != null)
        {
            Response.Write(Session["xmlcontent_preview"].ToString());
        }
    }
}
