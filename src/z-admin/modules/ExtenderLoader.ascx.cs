/*
 * Loads one extender user control into the phExtender placeholder during Page_Init, chosen by the
 * integer id in the query string. ZAdmin.Extenders.GetExtenderFile turns the id into a file name.
 * The resulting path is kept in ViewState under control_to_load, and later runs use it when it is
 * already set.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MethodExtensions;


public partial class z_admin_modules_ExtenderLoader : System.Web.UI.UserControl
{
    protected void Page_Init(object sender, EventArgs e)
    {
        // load module in code behind because View State fails to load module
        // load it here!

        if (ViewState["control_to_load"] == null &&
            Request.QueryString["id"] != null)
        {
            // id defines which extender to load
            string extender_id = Request.QueryString["id"];
            if (extender_id.IsInteger())
            {
                // Example: if the id maps to "Gallery", the path becomes
                // ~/z-admin/extenders/Gallery.ascx. An empty name means no control is loaded.
                string ascx = ZAdmin.Extenders.GetExtenderFile(extender_id.ToInt32());
                if (ascx.Length > 0)
                {
                    string control_to_load = "~/z-admin/extenders/" + ascx + ".ascx";
                    ViewState["control_to_load"] = control_to_load;
                }
            }
        }

        if (ViewState["control_to_load"] != null)
        {
            System.Web.UI.Control control = null;
            try
            {
                // A load failure does not stop the page. The exception message is shown in a red
                // box where the control would be.
                control = this.LoadControl(
                                                                ViewState["control_to_load"].ToString()
                                                              );
            }
            catch (Exception ex)
            {
                // error
                control = new LiteralControl(
                            "<span style='display:inline-block; font-weight:bold; color:red; border:1px maroon dashed; padding:5px;'>Module Load Error: " + ex.Message + "</span>"
                                            );
            }

            phExtender.Controls.Add(control);
            
        }
    }// Page_Init

}
