/*
 * Edits web links. bindData reads all links, caches the table in ViewState and binds ddlLink; the
 * selection handler copies the matching row into the form. Save, add and the click-count reset
 * write through ZAdmin.WebLinks, rebind, and select the affected link again by its title. Titles
 * serve as the key for that reselection, so save and add refuse a title that another link already
 * has, ignoring case.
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


public partial class z_admin_modules_WebLinks : System.Web.UI.UserControl
{
    /// <summary>
    /// Also runs after each write, so the cache and the drop-down come from the latest read. The
    /// final call fills the form for the entry left selected.
    /// </summary>
    private void bindData()
    {
        DataTable dt = ZAdmin.WebLinks.GetWebLinks(false);
        ViewState["web_links"] = dt;

        ddlLink.DataSource = dt;
        ddlLink.DataTextField = "title";
        ddlLink.DataValueField = "id";
        ddlLink.DataBind();

        ddlLink_SelectedIndexChanged(null, null);

    }// bindData

    protected void Page_Load(object sender, EventArgs e)
    {
        if (IsPostBack) 
            return;

        // first time load the items
        bindData();
    }// Page_Load

    /// <summary>
    /// Resets the form first so no value from the previous link remains, with the thumbnail on the
    /// second item. Rows are matched by id as trimmed strings, and the loop stops at the first
    /// match.
    /// </summary>
    protected void ddlLink_SelectedIndexChanged(object sender, EventArgs e)
    {
        tbOrder.Text = "";
        tbTitle.Text = "";
        tbUrl.Text = "";
        litClicks.Text = "0";
        tbDescription.Text = "";
        ddlThumbnail.SelectedIndex = 1;

        // nothing selected? leave controls empty
        if (ddlLink.SelectedIndex == -1) return;

        // select info for selected link and show in fields
        DataTable cached = ViewState["web_links"] as DataTable;
        string selected_id = ddlLink.SelectedValue.Trim();
        foreach (DataRow dr in cached.Rows)
        {
            string id = dr["id"].ToString().Trim();
            string title = dr["title"].ToString().Trim();
            string url = dr["url"].ToString().Trim();
            string order_id = dr["order_id"].ToString().Trim();
            string ccount = dr["ccount"].ToString().Trim();
            string description = dr["description"].ToString().Trim();
            string thumbnail = dr["thumbnail"].ToString().Trim();

            if (id == selected_id)
            {
                tbUrl.Text = url;
                tbTitle.Text = title;
                tbOrder.Text = order_id;
                litClicks.Text = ccount;
                tbDescription.Text = description;
                cbActive.Checked = dr["active"].NullToFalseValue();

                // A stored thumbnail value that is not in the list keeps the default. Clearing
                // first keeps a single item selected.
                if (ddlThumbnail.Items.FindByValue(thumbnail) != null)
                {
                    ddlThumbnail.SelectedIndex = -1;
                    ddlThumbnail.Items.FindByValue(thumbnail).Selected = true;
                }

                break;
            }
        }
        
    }//ddlLink_SelectedIndexChanged

    protected void btnSave_Click(object sender, EventArgs e)
    {
        string title = tbTitle.Text.Trim();
        string url = tbUrl.Text.Trim();
        string order = tbOrder.Text.Trim();
        bool active = cbActive.Checked;
        string description = tbDescription.Text.Trim();
        string thumbnail = ddlThumbnail.SelectedValue.Trim();

        // An empty order becomes 0 before the integer check, so only non-numeric text is refused.
        if (order.Length == 0) order = "0";

        if (ddlLink.SelectedIndex == -1)
        {
            Utils.JavaScript.Alert("Please select Link you wish to save.", this.Page);
            return;
        }
        int selected_id = ddlLink.SelectedValue.Trim().ToInt32();

        if (title.Length == 0)
        {
            Utils.JavaScript.Alert("Please enter Link Title.", this.Page);
            return;
        }

        if (url.Length == 0)
        {
            Utils.JavaScript.Alert("Please enter Link Url.", this.Page);
            return;
        }

        if (!order.IsInteger())
        {
            Utils.JavaScript.Alert("Please enter valid Integer for Link Order.", this.Page);
            return;
        }

        // The uniqueness check runs only when the title changed, ignoring case. Keeping the title
        // or changing only its case passes. Example: renaming "News" to "news" skips the loop,
        // while renaming it to "Blog" fails if a "blog" entry exists.
        if (ddlLink.SelectedItem.Text.Trim().ToLower() != title.ToLower())
        {
            foreach (ListItem item in ddlLink.Items)
            {
                string link = item.Text.Trim().ToLower();
                if (link == title.ToLower())
                {
                    Utils.JavaScript.Alert("Link Title must be unique!", this.Page);
                    return;
                }
            }
        }

        // update link
        ZAdmin.WebLinks.UpdateWebLink(selected_id, title, url, active, 
                                        order.ToInt32(), description, thumbnail);

        // save okay, reload list
        bindData();

        // Selects the link again by exact trimmed title. The title was trimmed when it was read.
        for (int i = 0; i < ddlLink.Items.Count; i++)
        {
            if (ddlLink.Items[i].Text.Trim() == title)
            {
                ddlLink.SelectedIndex = i;
                ddlLink_SelectedIndexChanged(null, null);
                break;    
            }
        }

        Utils.JavaScript.Alert("Web Link saved!", this.Page);


    }//btnSave_Click

    /// <summary>
    /// Runs the same checks as saving, except that the title is compared with every existing entry.
    /// </summary>
    protected void btnAdd_Click(object sender, EventArgs e)
    {
        string title = tbTitle.Text.Trim();
        string url = tbUrl.Text.Trim();
        string order = tbOrder.Text.Trim();
        bool active = cbActive.Checked;
        string description = tbDescription.Text.Trim();
        string thumbnail = ddlThumbnail.SelectedValue.Trim();

        if (order.Length == 0) order = "0";

        if (title.Length == 0)
        {
            Utils.JavaScript.Alert("Please enter Link Title.", this.Page);
            return;
        }

        if (url.Length == 0)
        {
            Utils.JavaScript.Alert("Please enter Link Url.", this.Page);
            return;
        }

        if (!order.IsInteger())
        {
            Utils.JavaScript.Alert("Please enter valid Integer for Link Order.", this.Page);
            return;
        }

        foreach (ListItem item in ddlLink.Items)
        {
            string link = item.Text.Trim().ToLower();
            if (link == title.ToLower())
            {
                Utils.JavaScript.Alert("Link Title must be unique!", this.Page);
                return;
            }
        }

        // save link
        ZAdmin.WebLinks.AddWebLink(title, url, active, 
                                        order.ToInt32(), description,thumbnail);

        // save okay, reload list
        bindData();

        for (int i = 0; i < ddlLink.Items.Count; i++)
        {
            if (ddlLink.Items[i].Text.Trim() == title)
            {
                ddlLink.SelectedIndex = i;
                ddlLink_SelectedIndexChanged(null, null);
                break;
            }
        }

        Utils.JavaScript.Alert("Web Link added!", this.Page);
    }//btnAdd_Click

    protected void btnDelete_Click(object sender, EventArgs e)
    {
        if (ddlLink.SelectedIndex == -1)
        {
            Utils.JavaScript.Alert("Please select Link you wish to delete.", this.Page);
            return;
        }
        // After the delete, bindData leaves the drop-down on its first entry and loads that link
        // into the form.
        int selected_id = ddlLink.SelectedValue.Trim().ToInt32();

        // delete link
        ZAdmin.WebLinks.DeleteWebLink(selected_id);

        // okay, reload list
        bindData();

        Utils.JavaScript.Alert("Web Link deleted!", this.Page);

    }//btnDelete_Click

    /// <summary>
    /// Sets the selected link's click count to 0, then reloads and selects the link again by the
    /// title captured before the rebind.
    /// </summary>
    protected void btnResetClick_Click(object sender, EventArgs e)
    {
        // nothing selected? leave controls empty
        if (ddlLink.SelectedIndex == -1) return;

        string selected_text = ddlLink.SelectedItem.Text.Trim();
        int selected_id = ddlLink.SelectedValue.Trim().ToInt32();

        ZAdmin.WebLinks.SetWebLinkClickCount(selected_id, 0);

        bindData();

        for (int i = 0; i < ddlLink.Items.Count; i++)
        {
            string text = ddlLink.Items[i].Text.Trim();
            if (text == selected_text)
            {
                ddlLink.SelectedIndex = i;
                ddlLink_SelectedIndexChanged(null, null);
                // Returns right after the reselection, and no message is shown.
                return;
            }
        }

    }// btnResetClick_Click
}
