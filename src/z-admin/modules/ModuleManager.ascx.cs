/*
 * Manages module records, each pairing a name and description with a control file under
 * ~/widgets/custom/. BindData fills the module dropdown and caches the table both in ViewState,
 * for the selection handler, and in Application state, which every session shares; BindFiles fills
 * the file dropdown. Every change button writes through Modules, then rebinds both lists and calls
 * the selection handlers directly to refresh the fields. Page_PreRender runs after those handlers,
 * so the preview frame and the published-property notice always reflect the selection this request
 * ends with.
 */
using MethodExtensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Utils;

using ZAdmin;

public partial class z_admin_modules_ModuleManager : System.Web.UI.UserControl
{
    public void BindData()
    {
        ddlModules.Items.Clear();
        DataTable dt = Modules.GetModules();
        ViewState["modules"] = dt;
        // Shared by all users of the application; refreshed here after each change to the module
        // records.
        Application["AppModules"] = dt;
        ddlModules.DataSource = dt;
        ddlModules.DataTextField = "name";
        ddlModules.DataValueField = "id";
        ddlModules.DataBind();
    }

    public void BindFiles()
    {
        ddlAscx.Items.Clear();
        string[] afiles = Modules.GetASCXFiles();
        foreach (string fname in afiles)
        {
            // Text and value are both the bare file name; other methods append .ascx, .ascx.cs and
            // .ascx.vb to build file paths.
            ddlAscx.Items.Add(new ListItem(fname, fname));
        }
    }

    /// <summary>
    /// Detects the control that caused postback.
    /// </summary>
    /// <param name="page">The page where to search for postback control.</param>
    /// <returns>
    /// Returns Control object that caused the postback.
    /// </returns>
    public static Control GetPostBackControl(Page page)
    {
        //check the posted event target first
        string controlName = page.Request.Params.Get("__EVENTTARGET");
        if (!String.IsNullOrEmpty(controlName))
        {
            return page.FindControl(controlName);
        }
        //if not, iterate over all form elements   
        else
        {
            // Buttons post their name as a form key instead of setting __EVENTTARGET, and an
            // ImageButton posts its name with .x and .y suffixes for click coordinates, so the
            // suffix is stripped before lookup; for example "btnGo.x" becomes "btnGo".
            string ctrlName = page.Request.Form.AllKeys.Where(x => page.FindControl(x) is Button ||
                                           page.FindControl(x.Substring(0, x.Length - 2)) is ImageButton)
                          .Select(x =>
                           x.EndsWith(".x") ? x.Substring(0, x.Length - 2) :
                           x.EndsWith(".y") ? x.Substring(0, x.Length - 2) : x)
                          .FirstOrDefault();
            if (String.IsNullOrEmpty(ctrlName))
            {
                return null;
            }
            return page.FindControl(ctrlName);
        }
    }


    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            BindData();
            BindFiles();
            // Called directly to fill the name and description fields for the first module.
            ddlModules_SelectedIndexChanged(null, null);
            ddlAscx_SelectedIndexChanged(null, null);
        }
    }


    protected void Page_PreRender(object sender, EventArgs e)
    {
        // The preview is shown only when both a module and a control file are selected.
        fsModulePreview.Visible = ddlModules.SelectedIndex > -1 && ddlAscx.SelectedIndex > -1;
        if (ddlModules.SelectedIndex == -1 || ddlAscx.SelectedIndex == -1)
        {
            litInfoArea.Visible = false;
            return;
        }
        string modid = ddlModules.SelectedValue.Trim();
        string modfile = ddlAscx.SelectedValue.Trim();
        // The frame page receives the module id and file name as query values and renders the
        // preview itself.
        moduleFrame.Attributes["src"] = "modules/ModulePreview.aspx?module=" + modid + "&file=" + modfile;
        litInfoArea.Visible = false;

        // The control is loaded only to inspect its properties; it is never added to the page.
        Control ctlObj = LoadControl("~/widgets/custom/" + modfile + ".ascx");
        ReflectionEase.Sniffer snif = new ReflectionEase.Sniffer(ctlObj);
        System.Reflection.PropertyInfo[] props = snif.GetPublicProperties();
        List<System.Reflection.PropertyInfo> publishedProps = new List<System.Reflection.PropertyInfo>();
        foreach (System.Reflection.PropertyInfo pinfo in props)
        {
            object[] attrs = pinfo.GetCustomAttributes(true);
            foreach (object attr in attrs)
            {
                // The exact type comparison skips subclasses of PublishedProperty; only properties
                // whose attribute reports IsPublished count.
                if (attr.GetType() == typeof(PublishedProperty))
                {
                    PublishedProperty publattr = attr as PublishedProperty;
                    if (publattr.IsPublished)
                    {
                        publishedProps.Add(pinfo);
                    }
                }
            }
        }
        // The info area is visible only when the control has at least one published property.
        if (publishedProps.Count > 0)
        {
            litInfoArea.Visible = true;
        }
    }

    protected void ddlModules_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlModules.SelectedIndex == -1)
        {
            return;
        }
        string id = ddlModules.SelectedValue.Trim();
        DataTable dt = ViewState["modules"] as DataTable;
        string name = "";
        string desc = "";
        string file = "";
        // Reads from the ViewState copy; if no row has the id the fields are cleared, and if
        // several match the last one wins.
        foreach (DataRow dr in dt.Rows)
        {
            string rowId = dr["id"].ToString().Trim();
            if (rowId == id)
            {
                name = dr["name"].ToString().Trim();
                desc = dr["description"].ToString().Trim();
                file = dr["filename"].ToString().Trim();
            }
        }
        tbModuleName.Text = name;
        tbDescription.Text = desc;
        // The file dropdown changes only when the module's file is in the current list; otherwise
        // the earlier file selection stays.
        if (ddlAscx.Items.FindByValue(file) != null)
        {
            ddlAscx.SelectedIndex = -1;
            ddlAscx.Items.FindByValue(file).Selected = true;
            ddlAscx_SelectedIndexChanged(null, null);
        }
    }

    protected void ddlAscx_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlAscx.SelectedIndex == -1)
        {
            return;
        }
    }

    protected void btnSave_Click(object sender, EventArgs e)
    {
        if (ddlAscx.SelectedIndex == -1)
        {
            JavaScript.Alert("Please choose ASCX file.", this.Page);
            return;
        }
        if (ddlModules.SelectedIndex == -1)
        {
            JavaScript.Alert("Please choose module to change.", this.Page);
            return;
        }
        string name = tbModuleName.Text.Trim();
        string description = tbDescription.Text.Trim();
        string file = ddlAscx.SelectedValue.Trim();
        string id = "-1";
        if (ddlModules.SelectedIndex != -1)
        {
            id = ddlModules.SelectedValue.Trim();
        }
        bool nonUniqueName = false;
        for (int i = 0; i < ddlModules.Items.Count; i++)
        {
            string modName = ddlModules.Items[i].Text.Trim();
            string chkid = ddlModules.Items[i].Value.Trim();
            // The selected module's own entry is skipped, so saving under its current name is
            // allowed; others are compared ignoring case.
            if (chkid != id && modName.ToLower() == name.ToLower())
            {
                nonUniqueName = true;
                break;
            }
        }
        if (nonUniqueName)
        {
            JavaScript.Alert("Module name must be unique.", this.Page);
            return;
        }
        // Property data comes from session and is empty when nothing has been stored there.
        string modulePropertyData = Session["ModulePropertyData"] == null ? "" : Session["ModulePropertyData"].ToString();
        Modules.UpdateModule(id.ToInt32(), name, description, file, modulePropertyData);
        BindData();
        BindFiles();
        ddlModules_SelectedIndexChanged(null, null);
        ddlAscx_SelectedIndexChanged(null, null);
        JavaScript.Alert("Module changed!", this.Page);
    }

    protected void btnAdd_Click(object sender, EventArgs e)
    {
        if (ddlAscx.SelectedIndex == -1)
        {
            JavaScript.Alert("Please choose ASCX file.", this.Page);
            return;
        }
        string name = tbModuleName.Text.Trim();
        string description = tbDescription.Text.Trim();
        string file = ddlAscx.SelectedValue.Trim();

        bool nonUniqueName = false;
        // With no record excluded, any existing name equal ignoring case blocks the add.
        for (int i = 0; i < ddlModules.Items.Count; i++)
        {
            string modName = ddlModules.Items[i].Text.Trim();
            if (modName.ToLower() == name.ToLower())
            {
                nonUniqueName = true;
                break;
            }
        }
        if (nonUniqueName)
        {
            JavaScript.Alert("Module name must be unique.", this.Page);
            return;
        }
        string modulePropertyData = Session["ModulePropertyData"] == null ? "" : Session["ModulePropertyData"].ToString();
        Modules.AddModule(name, description, file, modulePropertyData);
        BindData();
        BindFiles();
        ddlModules_SelectedIndexChanged(null, null);
        ddlAscx_SelectedIndexChanged(null, null);
        JavaScript.Alert("Module added!", this.Page);
    }

    protected void btnDelete_Click(object sender, EventArgs e)
    {
        if (ddlModules.SelectedIndex == -1)
        {
            JavaScript.Alert("Please select module to delete.", this.Page);
            return;
        }
        string id = ddlModules.SelectedValue.Trim();
        // Only the record is removed; the control files on disk stay.
        Modules.DeleteModule(id.ToInt32());
        BindData();
        BindFiles();
        ddlModules_SelectedIndexChanged(null, null);
        ddlAscx_SelectedIndexChanged(null, null);
        JavaScript.Alert("Module deleted!", this.Page);
    }

    protected void btnDeleteAll_Click(object sender, EventArgs e)
    {
        if (ddlModules.SelectedIndex == -1)
        {
            JavaScript.Alert("Please select module to delete.", this.Page);
            return;
        }
        // the module's own file, kept when another module uses it too
        string modfile = null;
        // Reads fresh from Modules instead of the ViewState copy, so the shared-file check sees
        // current records.
        DataTable modules = Modules.GetModules();
        foreach (DataRow dr in modules.Rows)
            if (dr["id"].ToString().Trim() == ddlModules.SelectedValue.Trim()) modfile = dr["filename"].ToString().Trim();
        // Example: if modules 3 and 5 both use news, deleting 3 leaves news.ascx and its code
        // files in place.
        foreach (DataRow dr in modules.Rows)
            if (dr["id"].ToString().Trim() != ddlModules.SelectedValue.Trim() && dr["filename"].ToString().Trim() == modfile) modfile = null;
        if (modfile != null)
        {
            string file2del = modfile + ".ascx";
            string file2delcs = file2del + ".cs";
            string file2delvb = file2del + ".vb";

            string path = Server.MapPath("~/widgets/custom/" + file2del);
            string pathcs = Server.MapPath("~/widgets/custom/" + file2delcs);
            string pathvb = Server.MapPath("~/widgets/custom/" + file2delvb);
            if (File.Exists(path))
            {
                // A failed delete only raises an alert; the remaining files and the record
                // deletion below still go ahead.
                try { File.Delete(path); }
                catch { JavaScript.Alert("File [" + file2del + "] couldn't be deleted.", this.Page); }
            }
            if (File.Exists(pathcs))
            {
                try { File.Delete(pathcs); }
                catch { JavaScript.Alert("File [" + file2delcs + "] couldn't be deleted.", this.Page); }
            }
            if (File.Exists(pathvb))
            {
                try { File.Delete(pathvb); }
                catch { JavaScript.Alert("File [" + file2delvb + "] couldn't be deleted.", this.Page); }
            }
        }
        string id = ddlModules.SelectedValue.Trim();
        Modules.DeleteModule(id.ToInt32());
        BindData();
        BindFiles();
        ddlModules_SelectedIndexChanged(null, null);
        ddlAscx_SelectedIndexChanged(null, null);
        JavaScript.Alert("Module deleted!", this.Page);
    }
    protected void btnBindModules_Click(object sender, EventArgs e)
    {
        BindFiles();
        // The session value names a newly uploaded file; it is selected when present and cleared
        // so it is applied only once.
        if (Session["upload_module"] != null)
        {
            string fname = Session["upload_module"].ToString().Trim();
            if (ddlAscx.Items.FindByValue(fname) != null)
            {
                ddlAscx.SelectedIndex = -1;
                ddlAscx.Items.FindByValue(fname).Selected = true;
            }
            Session["upload_module"] = null;
        }
        ddlAscx_SelectedIndexChanged(null, null);
    }
    protected void btnDelModule_Click(object sender, ImageClickEventArgs e)
    {
        if (ddlAscx.SelectedIndex == -1)
        {
            JavaScript.Alert("Please select ASCX file to delete.", this.Page);
            return;
        }
        // Deletes the selected file's .ascx, .ascx.cs and .ascx.vb versions only; module records
        // naming this file stay as they are.
        string file2del = ddlAscx.SelectedValue.Trim() + ".ascx";
        string file2delcs = file2del + ".cs";
        string file2delvb = file2del + ".vb";

        string path = Server.MapPath("~/widgets/custom/" + file2del);
        string pathcs = Server.MapPath("~/widgets/custom/" + file2delcs);
        string pathvb = Server.MapPath("~/widgets/custom/" + file2delvb);
        if (File.Exists(path))
        {
            try { File.Delete(path); }
            catch { JavaScript.Alert("File [" + file2del + "] couldn't be deleted.", this.Page); }
        }
        if (File.Exists(pathcs))
        {
            try { File.Delete(pathcs); }
            catch { JavaScript.Alert("File [" + file2delcs + "] couldn't be deleted.", this.Page); }
        }
        if (File.Exists(pathvb))
        {
            try { File.Delete(pathvb); }
            catch { JavaScript.Alert("File [" + file2delvb + "] couldn't be deleted.", this.Page); }
        }
        BindFiles();
        ddlAscx_SelectedIndexChanged(null, null);
    }

    private void reloadModuleFrame()
    {
    }

    protected void btnConfigPreview_Click(object sender, EventArgs e)
    {
        // The postback itself reruns Page_PreRender, which sets the frame source again.
        reloadModuleFrame();
    }
}
