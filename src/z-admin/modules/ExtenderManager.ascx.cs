/*
 * Manages extender records. Each record has a title, a description, a disabled flag and the name
 * of an .ascx file in ~/z-admin/extenders. bindData reads the records into ddlExtender and
 * ViewState and lists the folder's .ascx files in ddlAscx; the selection handler fills the form
 * from the cached row. Add, save and delete write through ZAdmin.Extenders, reload, and redirect
 * to the extenders module with the selected index in sid, which Page_Load reads to restore the
 * selection. Delete also removes the extender's files unless another record names the same file.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MethodExtensions;


public partial class z_admin_modules_ExtenderManager : System.Web.UI.UserControl
{
    /// <summary>
    /// Each call clears the session entry and rebinds both drop-downs from a fresh read.
    /// </summary>
    private void bindData()
    {
        // reset cache
        Session["extenders"] = null;

        DataTable dt = ZAdmin.Extenders.GetExtenders(false);

        ddlExtender.DataSource = dt;
        ddlExtender.DataTextField = "title";
        ddlExtender.DataValueField = "id";
        ddlExtender.DataBind();

        // The selection handler reads this table. Until the first bind it is null, and the handler
        // then returns early.
        ViewState["extenders"] = dt;

        // ASCX files
        string[] files = System.IO.Directory.GetFiles(
                                            Server.MapPath("~/z-admin/extenders"),
                                            "*.ascx"
                                            );

        ddlAscx.Items.Clear();
        string choice;
        
        // Each item's text and value are both the file name without its extension. This is the
        // form the loader expects, since it appends .ascx itself.
        foreach (string file in files)
        {
            choice = System.IO.Path.GetFileNameWithoutExtension(file);
            ddlAscx.Items.Add(
                        new ListItem(choice, choice) 
                        );
        }
        // Fills the form for whichever entry the bind left selected.
        ddlExtender_SelectedIndexChanged(null, null);

    }// bindData

    protected void Page_Load(object sender, EventArgs e)
    {
        if (IsPostBack) 
            return;

        // first time load - cache
        bindData();

        // selected index
        if (Request.QueryString["sid"] != null)
        {

            // sid is a drop-down index, not a record id. An out-of-range index makes the setter
            // throw, and the empty catch keeps the default selection.
            string extender_sid = Request.QueryString["sid"].Trim();
            if (extender_sid.IsInteger())
            {
                try
                {
                    ddlExtender.SelectedIndex = extender_sid.ToInt32();
                    ddlExtender_SelectedIndexChanged(null, null);
                }
                catch { }
            }
        }
    }// Page_Load

    protected void btnExtenders_Click(object sender, EventArgs e)
    {
        bindData();
    }// btnExtenders_Click

    protected void btnAdd_Click(object sender, EventArgs e)
    {
        // validate data
        if (ddlAscx.SelectedIndex == -1) 
        { 
            Utils.JavaScript.Alert("Please select ASCX file.", this.Page);
            return;
        }

        string title = tbName.Text.Trim();
        string description = tbDescription.Text.Trim();
        bool disabled = cbDisabled.Checked;
        // Text and value of ddlAscx items are the same file name, so either could be read here.
        string ascx = ddlAscx.SelectedItem.Text.Trim();

        if (title.Length == 0)
        {
            Utils.JavaScript.Alert("Please enter Extender title.", this.Page);
            return;
        }

        // save changes
        ZAdmin.Extenders.AddExtender(title, description, disabled, ascx);
        
        // reload list
        bindData();

        // Finds the new record by its exact trimmed title. If nothing matches, the selection left
        // by bindData stays.
        for (int i = 0; i < ddlExtender.Items.Count; i++)
        {
            string choice = ddlExtender.Items[i].Text.Trim();
            if (choice == title)
            {
                ddlExtender.SelectedIndex = i;
                ddlExtender_SelectedIndexChanged(null, null);
                break;
            }
        }

        // The redirect reloads the page, and Page_Load selects this index again from sid.
        Utils.JavaScript.AlertAndRedirect(
                                        "Extender added!",
                                        "Default.aspx?m=extenders&sid=" +
                                        ddlExtender.SelectedIndex.ToString(),
                                        this.Page);
    }//btnAdd_Click

    /// <summary>
    /// Resets the form and selects the first .ascx file, then copies the selected record's fields
    /// from the cached table. If the record's file is no longer in the folder, the file choice
    /// stays on the reset and an alert names the missing file.
    /// </summary>
    protected void ddlExtender_SelectedIndexChanged(object sender, EventArgs e)
    {
        tbDescription.Text = "";
        tbName.Text = "";
        cbDisabled.Checked = false;
        if (ddlAscx.Items.Count > 0) 
        {
            ddlAscx.SelectedIndex = 0;
        }

        // cached extenders
        DataTable dt = ViewState["extenders"] as DataTable;
        if (dt == null) return;

        // extender not selected
        if (ddlExtender.SelectedIndex == -1) return;

        // find selected extender
        string selectedID = ddlExtender.SelectedValue.Trim();
        foreach (DataRow dr in dt.Rows)
        {
            string id = dr["id"].ToString().Trim();
            if (id == selectedID)
            {
                // display values
                string title = dr["title"].ToString().Trim();
                string description = dr["description"].ToString().Trim();
                bool disabled = dr["disabled"].NullToFalseValue();

                string ascx = dr["ascx"].ToString().Trim();

                tbName.Text = title;
                tbDescription.Text = description;
                cbDisabled.Checked = disabled;

                if (ddlAscx.Items.FindByValue(ascx) != null)
                {
                    ddlAscx.SelectedIndex = -1;
                    ddlAscx.Items.FindByValue(ascx).Selected = true;
                }
                else
                {
                    Utils.JavaScript.Alert("Cannot find ASCX file [" + ascx + "] for selected Extender!",
                                        this.Page);
                }

                break;
            }
        }

    }// ddlExtender_SelectedIndexChanged

    protected void btnSave_Click(object sender, EventArgs e)
    {
        // validate data
        if (ddlExtender.SelectedIndex == -1)
        {
            Utils.JavaScript.Alert("Please select Extender you wish to save.", this.Page);
            return;
        }

        if (ddlAscx.SelectedIndex == -1)
        {
            Utils.JavaScript.Alert("Please select ASCX file.", this.Page);
            return;
        }

        string title = tbName.Text.Trim();
        string description = tbDescription.Text.Trim();
        bool disabled = cbDisabled.Checked;
        string ascx = ddlAscx.SelectedItem.Text.Trim();

        if (title.Length == 0)
        {
            Utils.JavaScript.Alert("Please enter Extender title.", this.Page);
            return;
        }

        // Read before bindData, which resets the drop-down.
        int selected_id = ddlExtender.SelectedValue.Trim().ToInt32();
             
        // save changes
        ZAdmin.Extenders.UpdateExtender(selected_id, title, description, disabled, ascx);

        // reload list
        bindData();

        // Starting from -1 means that if the record is missing after the reload, nothing is
        // selected and the handler leaves the form reset.
        ddlExtender.SelectedIndex = -1;
        for (int i = 0; i < ddlExtender.Items.Count; i++)
        {
            if (ddlExtender.Items[i].Value.Trim() == selected_id.ToString())
            {
                ddlExtender.SelectedIndex = i;
                break;
            }
        }
        ddlExtender_SelectedIndexChanged(null, null);

        Utils.JavaScript.AlertAndRedirect(
                                        "Extender saved!",
                                        "Default.aspx?m=extenders&sid=" +
                                        ddlExtender.SelectedIndex.ToString(),
                                        this.Page);
    }// btnSave_Click

    /// <summary>
    /// The file name is the deleted extender's stored ascx, taken before the reload. The file stays
    /// when another extender still uses it.
    /// </summary>
    protected void btnDelete_Click(object sender, EventArgs e)
    {
        // validate data
        if (ddlExtender.SelectedIndex == -1)
        {
            Utils.JavaScript.Alert("Please select Extender you wish to delete.", this.Page);
            return;
        }

        int selected_id = ddlExtender.SelectedValue.Trim().ToInt32();

        // ascx file of the deleted extender, kept when another extender uses it too
        string file_to_delete = null;
        // Reads the records fresh rather than using the ViewState cache, so the sharing check sees
        // the current rows.
        DataTable extenders = ZAdmin.Extenders.GetExtenders(false);
        foreach (DataRow dr in extenders.Rows)
            if (dr["id"].ToString().Trim() == selected_id.ToString()) file_to_delete = dr["ascx"].ToString().Trim();
        // In the second pass, any other record with the same file name clears it. Example: records
        // 2 and 5 both use Gallery; deleting 2 removes the record but keeps the files. If no row
        // has the id, the name stays null and no file is touched.
        foreach (DataRow dr in extenders.Rows)
            if (dr["id"].ToString().Trim() != selected_id.ToString() && dr["ascx"].ToString().Trim() == file_to_delete) file_to_delete = null;

        // delete extender
        ZAdmin.Extenders.DeleteExtender(selected_id);

        // reload list
        bindData();

        // delete ascx file
        if (file_to_delete != null)
        {
            // ascx
            string file = Server.MapPath("~/z-admin/extenders/" + file_to_delete + ".ascx");
            // vb
            string file_vb = Server.MapPath("~/z-admin/extenders/" + file_to_delete + ".ascx.vb");
            // cs
            string file_cs = Server.MapPath("~/z-admin/extenders/" + file_to_delete + ".ascx.cs");

            try
            {
                // File.Delete does not throw for a file that does not exist, so a code-behind file
                // that was never there is skipped. An error on one file skips the files after it.
                System.IO.File.Delete(file);
                System.IO.File.Delete(file_vb);
                System.IO.File.Delete(file_cs);
            }
            catch
            {
                // The record is already deleted at this point, so only the file removal is
                // reported as incomplete.
                Utils.JavaScript.AlertAndRedirect(
                                "Extender deleted, but some files couldn't be removed. Plese removed them manually in folder [z-admin/extenders]",
                                "Default.aspx?m=extenders&sid=" +
                                ddlExtender.SelectedIndex.ToString(),
                                this.Page);
                return;
            }
        }

        Utils.JavaScript.AlertAndRedirect(
                                    "Extender deleted!",
                                    "Default.aspx?m=extenders&sid=" +
                                    ddlExtender.SelectedIndex.ToString(),
                                    this.Page);

    }//btnDelete_Click
}
