/*
 * Edits saved contact list display settings: name, category, three sort choices, paging, count per
 * page, columns, detail link and a set of visible fields. bindData loads the lists and categories
 * and keeps the list table in ViewState. The selection handler reads the chosen list's settings
 * from that table rather than querying again, and it is called directly after every bind. Save and
 * add run validateData, clamp the numeric fields, write through Contacts_Lists and then rebind and
 * reselect the affected list.
 */
using MethodExtensions;
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Utils;
using ZAdmin;

public partial class z_admin_modules_ContactLists : System.Web.UI.UserControl
{
    private void bindData()
    {
        DataTable dt = Contacts_Lists.GetLists();
        DataTable cat = Contacts.GetCategories();
        // Cached so ddlContactsList_SelectedIndexChanged can read list settings on later postbacks
        // without another query.
        ViewState["lists"] = dt;

        ddlContactsList.DataSource = dt;
        ddlContactsList.DataTextField = "name";
        ddlContactsList.DataValueField = "id";
        ddlContactsList.DataBind();

        ddlCategory.Items.Clear();
        // The -1 value stands for no category; lists stored with category 0 are mapped to this
        // item when loaded.
        ddlCategory.Items.Add(new ListItem("Uncategorized", "-1"));
            foreach (DataRow dr in cat.Rows)
            {
                ddlCategory.Items.Add(new ListItem(dr["name"].ToString().Trim(), dr["id"].ToString().Trim()));
            }

        // Called directly so the form shows the first list's settings, or only the defaults when
        // there are no lists.
        ddlContactsList_SelectedIndexChanged(null, null);
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        // Binding only on first load keeps the user's edits, which postbacks restore from view
        // state.
        if (IsPostBack) { return; }
        bindData();
    }
    protected void ddlContactsList_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Resets every field to its default first, so a list with no matching row, or no selection
        // at all, leaves a clean form.
        tbName.Text = "";
        ddlCategory.SelectedIndex = 0;
        ddlSort.SelectedIndex = 0;
        cbNameAsLink.Checked = true;
        cbPaging.Checked = true;
        cbPagingResults.Checked = true;
        tbCpp.Text = "12";
        tbColumns.Text = "2";
        cbDetails.Checked = false;
        tbDetailsText.Text = "Details";

        for (int i = 0; i < lbVisibility.Items.Count; i++)
        {
            lbVisibility.Items[i].Selected = false;
        }
        // Needs at least twelve items in lbVisibility, or indexing item 11 throws.
        lbVisibility.Items[0].Selected = true;
        lbVisibility.Items[2].Selected = true;
        lbVisibility.Items[4].Selected = true;
        lbVisibility.Items[5].Selected = true;
        lbVisibility.Items[11].Selected = true;

        if (ddlContactsList.SelectedIndex == -1)
        {
            return;
        }
        string id = ddlContactsList.SelectedValue.Trim();
        DataTable dt = ViewState["lists"] as DataTable;
        foreach (DataRow dr in dt.Rows)
        {
            string listid = dr["id"].ToString().Trim();
            string listname = dr["name"].ToString().Trim();
            int listsort = dr["sort"].NullToZero();
            int listSort2 = dr["sort2"].NullToZero();
            int listSort3 = dr["sort3"].NullToZero();
            bool listpaging = dr["paging"].NullToTrueValue();
            bool listPagingResults = dr["pagingresults"].NullToTrueValue();
            int listcpp = dr["cpp"].NullToOne();
            bool listdetails = dr["detail"].NullToFalseValue();
            string listdetailtext = dr["detailtext"].ToString().Trim();
            bool listnameclick = dr["nameclick"].NullToTrueValue();
            int category = dr["category"].NullToZero();
            // Maps 0 to -1 so it matches the Uncategorized item's value.
            if (category == 0) { category = -1; }
            
            int listcolumns = dr["columns"].NullToOne();
            string listvisibles = dr["visibles"].ToString().Trim();

            if (listid == id)
            {
                tbName.Text = listname;
                if (ddlCategory.Items.FindByValue(category.ToString()) != null)
                {
                    ddlCategory.SelectedIndex = -1;
                    ddlCategory.Items.FindByValue(category.ToString()).Selected = true;
                }
                // The stored sort values are dropdown indexes, as btnSave_Click saves
                // SelectedIndex, so the order of ddlSort, ddlSort2 and ddlSort3 items must stay in
                // step with saved data.
                ddlSort.SelectedIndex = listsort;
                ddlSort2.SelectedIndex = listSort2;
                ddlSort3.SelectedIndex = listSort3;
                cbNameAsLink.Checked = listnameclick;
                cbPaging.Checked = listpaging;
                cbPagingResults.Checked = listPagingResults;
                tbCpp.Text = listcpp.ToString();
                tbColumns.Text = listcolumns.ToString();
                cbDetails.Checked = listdetails;
                tbDetailsText.Text = listdetailtext;
                setVisibles(listvisibles);
            }
        }
    }
    /// <summary>
    /// Returns true when any character, after upper-casing, is outside A–Z and 0–9; for example
    /// "Sales 2" fails on the space. An empty name returns false, so emptiness is checked
    /// separately.
    /// </summary>
    private bool badName(string name)
    {
        string validChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
        foreach (char c in name.ToUpper())
        {
            string cs = c.ToString();
            if (!validChars.Contains(cs)) { return true; }
        }
        return false;
    }
    /// <summary>
    /// saveExisting chooses between rename and add rules: when saving, the selected list's own
    /// entry is skipped in the duplicate check, so keeping the same name is allowed. Names are
    /// compared ignoring case, so adding "sales" is rejected when "Sales" exists.
    /// </summary>
    private bool validateData(bool saveExisting)
    {
        string name = tbName.Text.Trim();
        if (saveExisting)
        {
            if (ddlContactsList.SelectedIndex == -1)
            {
                JavaScript.Alert("Please select Contacts List you wish to save.", this.Page);
                return false;
            }
            int currentIndex = ddlContactsList.SelectedIndex;
            if (name.Length == 0)
            {
                JavaScript.Alert("Please enter Contacts List name.", this.Page);
                return false;
            }
            if (badName(name))
            {
                JavaScript.Alert("Name must contain only English alphabet letters and numbers.", this.Page);
                return false;
            }
            for (int i = 0; i < ddlContactsList.Items.Count; i++)
            {
                string s = ddlContactsList.Items[i].Text.Trim();
                if (s.ToLower() == name.ToLower() && i != currentIndex)
                {
                    JavaScript.Alert("This Contacts List name already exists.", this.Page);
                    return false;
                }
            }
        }
        else
        {
            if (name.Length == 0)
            {
                JavaScript.Alert("Please enter Contacts List name.", this.Page);
                return false;
            }
            if (badName(name))
            {
                JavaScript.Alert("Name must contain only English alphabet letters and numbers.", this.Page);
                return false;
            }
            for (int i = 0; i < ddlContactsList.Items.Count; i++)
            {
                string s = ddlContactsList.Items[i].Text.Trim();
                if (s.ToLower() == name.ToLower())
                {
                    JavaScript.Alert("This Contacts List name already exists.", this.Page);
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Joins selected item values, each followed by a semicolon; for example two selected values
    /// name and email give "name;email;".
    /// </summary>
    private string getVisibles()
    {
        string visibles = "";
        foreach (ListItem li in lbVisibility.Items)
        {
            if (li.Selected)
            {
                visibles += li.Value.Trim() + ";";
            }
        }
        return visibles;
    }
    private void setVisibles(string visibles)
    {
        for (int i = 0; i < lbVisibility.Items.Count; i++)
        {
            lbVisibility.Items[i].Selected = false;
        }
        // The trailing semicolon yields an empty last element, which only matters if an item has
        // an empty value; values with no matching item are ignored.
        string[] values = visibles.Split(';');
        foreach (string s in values)
        {
            if (lbVisibility.Items.FindByValue(s.Trim()) != null)
            {
                lbVisibility.Items.FindByValue(s.Trim()).Selected = true;
            }
        }
    }

    protected void btnSave_Click(object sender, EventArgs e)
    {
        if (!validateData(true)) { return; }
        string name = tbName.Text.Trim();
        int category = ddlCategory.SelectedValue.Trim().ToInt32();
        int sort = ddlSort.SelectedIndex;
        int sort2 = ddlSort2.SelectedIndex;
        int sort3 = ddlSort3.SelectedIndex;
        bool nameAsLink = cbNameAsLink.Checked;
        bool paging = cbPaging.Checked;
        bool pagingresults = cbPagingResults.Checked;
        // Falls back to 2 when the text is not an integer, then clamps to 1–100; for example 250
        // becomes 100 and 0 becomes 1.
        int cpp = 2;
        if (tbCpp.Text.Trim().IsInteger()) { cpp = tbCpp.Text.Trim().ToInt32(); }
        if (cpp < 1) { cpp = 1; }
        if (cpp > 100) { cpp = 100; }
        // Falls back to 2 when the text is not an integer, then clamps to 1–4; for example 6
        // becomes 4.
        int cols = 2;
        if (tbColumns.Text.Trim().IsInteger()) { cols = tbColumns.Text.Trim().ToInt32(); }
        if (cols < 1) { cols = 1; }
        if (cols > 4) { cols = 4; }

        bool details = cbDetails.Checked;
        string detailsText = tbDetailsText.Text.Trim();
        string visibles = getVisibles();
        int listid = ddlContactsList.SelectedValue.Trim().ToInt32();
        Contacts_Lists.SaveContactsList(listid, name, category, sort, nameAsLink, paging, cpp, cols, details, detailsText, visibles, pagingresults, sort2, sort3);
        // Rebinding selects the first list, so the saved list is found again by id and its
        // settings reloaded.
        bindData();
        ddlContactsList.SelectedIndex = -1;
        ddlContactsList.Items.FindByValue(listid.ToString()).Selected = true;
        ddlContactsList_SelectedIndexChanged(null, null);
        JavaScript.Alert("Contacts List saved!", this.Page);
    }
    protected void btnAdd_Click(object sender, EventArgs e)
    {
        if (!validateData(false)) { return; }
        string name = tbName.Text.Trim();
        int category = ddlCategory.SelectedValue.Trim().ToInt32();
        int sort = ddlSort.SelectedIndex;
        int sort2 = ddlSort2.SelectedIndex;
        int sort3 = ddlSort3.SelectedIndex;
        bool nameAsLink = cbNameAsLink.Checked;
        bool paging = cbPaging.Checked;
        bool pagingresults = cbPagingResults.Checked;
        int cpp = 2;
        if (tbCpp.Text.Trim().IsInteger()) { cpp = tbCpp.Text.Trim().ToInt32(); }
        if (cpp < 1) { cpp = 1; }
        if (cpp > 100) { cpp = 100; }
        
        int cols = 2;
        if (tbColumns.Text.Trim().IsInteger()) { cols = tbColumns.Text.Trim().ToInt32(); }
        if (cols < 1) { cols = 1; }
        if (cols > 4) { cols = 4; }

        bool details = cbDetails.Checked;
        string detailsText = tbDetailsText.Text.Trim();
        string visibles = getVisibles();

        Contacts_Lists.AddContactsList(name, category, sort, nameAsLink, paging, cpp, cols, details, detailsText, visibles, pagingresults, sort2, sort3);
        // The call here gives no new id, so the new list is found again by its name, which
        // validateData made unique ignoring case.
        bindData();
        for (int i = 0; i < ddlContactsList.Items.Count; i++)
        {
            string s = ddlContactsList.Items[i].Text.Trim();
            if (s == name)
            {
                ddlContactsList.SelectedIndex = -1;
                ddlContactsList.Items[i].Selected = true;
                ddlContactsList_SelectedIndexChanged(null, null);
                break;
            }
        }
        JavaScript.Alert("Contacts List added!", this.Page);
    }
    protected void btnDelete_Click(object sender, EventArgs e)
    {
        if (ddlContactsList.SelectedIndex == -1)
        {
            JavaScript.Alert("Please select Contacts List you wish to delete.", this.Page);
            return;
        }
        int listid = ddlContactsList.SelectedValue.Trim().ToInt32();
        Contacts_Lists.DeleteContactsList(listid);
        // Rebinding also runs the selection handler, so the form shows the first remaining list or
        // the defaults.
        bindData();
        JavaScript.Alert("Contacts List deleted!", this.Page);
    }
}
