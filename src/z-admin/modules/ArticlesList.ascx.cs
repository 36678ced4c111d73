/*
 * Edits article-list settings. bindData loads the columns and the lists, caches the lists table in
 * ViewState and fills the list picker; the selection handler then copies one cached row into the
 * form. Add, save and delete validate the form, write through ZAdmin.ArticlesList, call bindData
 * again, and select the affected list so the form shows the stored values. Chosen columns travel
 * as a semicolon-joined id string: getSelectedColumns builds it and setCategories reads it back.
 * The selection handler needs ViewState["lists"], so bindData must run on the page's first load
 * before that handler is called.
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


public partial class z_admin_modules_ArticlesList : System.Web.UI.UserControl
{
    /// <summary>
    /// Reads both tables from ZAdmin on each call, so the cached table and the drop-down items come
    /// from the same read.
    /// </summary>
    private void bindData()
    {
        DataTable columns = ZAdmin.Columns.GetColumns();
        DataTable lists = ZAdmin.ArticlesList.GetArticlesLists();
        // The selection handler reads this cached table instead of querying again. The table
        // travels with the page in ViewState, so it is still there on postbacks.
        ViewState["lists"] = lists;

        lbColumns.Items.Clear();
        // The first entry, with value -1, stands for every column. The form reset selects it by
        // index 0, and getSelectedColumns writes -1 into the string if it is left selected.
        lbColumns.Items.Add(new ListItem("All Columns", "-1"));
        foreach (DataRow dr in columns.Rows)
        {
            string text = dr["description"].ToString().Trim();
            string value = dr["id"].ToString().Trim();
            lbColumns.Items.Add(new ListItem(text, value));
        }

        ddlArticlesList.DataSource = lists;
        ddlArticlesList.DataTextField = "name";
        ddlArticlesList.DataValueField = "ID";
        ddlArticlesList.DataBind();

        // After DataBind a drop-down that has items shows its first entry. This call fills the
        // form from that list, or with the defaults when there are no lists.
        ddlArticlesList_SelectedIndexChanged(null, null);

    }//bindData

    /// <summary>
    /// Returns true only when the name is non-empty, the name differs from the drop-down texts
    /// (trimmed, case-insensitive), and the four numeric boxes pass IsInteger. Each failure shows
    /// its own alert and returns false at once. With saveExisting the selected entry is skipped in
    /// the name check, so a list may keep its own name.
    /// </summary>
    private bool validateData(bool saveExisting)
    {

        string name = tbName.Text.Trim();
        string leading = tbLeading.Text.Trim();
        string intro = tbIntro.Text.Trim();
        string columns = tbColumns.Text.Trim();
        string links = tbLinks.Text.Trim();

        if (name.Length == 0)
        {
            Utils.JavaScript.Alert("Please choose name for Articles List.", this.Page);
            return false;
        }

        // check if list name unique
        if (!saveExisting)
        {
            // unique and new so check if name exists
            bool duplicate = false;
            foreach (ListItem item in ddlArticlesList.Items)
            {
                string text = item.Text.Trim();
                if (text.ToLower() == name.ToLower())
                {
                    duplicate = true;
                    break;
                }
            }

            if (duplicate)
            {
                Utils.JavaScript.Alert("Please choose unique name for Articles List.", this.Page);
                return false;
            }

        }// new save

        // saved list can either keep its own name or take a name no other list has
        if (saveExisting)
        {
            bool duplicate = false;

            // Example: lists A (index 0) and B (index 1), with B selected. Renaming B to "b"
            // matches only index 1 and passes. Renaming it to "a" matches index 0 and fails.
            int selected_index = ddlArticlesList.SelectedIndex;
            for (int i = 0; i < ddlArticlesList.Items.Count; i++)
            {
                string text = ddlArticlesList.Items[i].Text.Trim().ToLower();
                
                if (text == name.ToLower() && i != selected_index)
                {
                    duplicate = true;
                    break;
                }
            }

            if (duplicate)
            {
                Utils.JavaScript.Alert("Please choose unique name for Articles List.", this.Page);
                return false;
            }
        
        }// saved list

        // rest of fields must be valid Integers
        if (!leading.IsInteger() ||
            !intro.IsInteger() ||
            !columns.IsInteger() ||
            !links.IsInteger() 
           )
        {
            Utils.JavaScript.Alert("Please enter valid Integer for fields Leading, Intro, Columns and Links.", this.Page);
            return false;
        }

        return true;
    }//validateData

    /// <summary>
    /// Example: with items 3 and 7 selected the result is "3;7;", with a trailing separator. With
    /// nothing selected the result is an empty string.
    /// </summary>
    private string getSelectedColumns()
    {
        string selected = string.Empty;
        foreach (ListItem item in lbColumns.Items)
        {
            if (item.Selected)
            {
                selected += item.Value.Trim() + ";";
            }
        }
        return selected;
    }// getSelectedColumns

    /// <summary>
    /// Clears every selection first, so the "All Columns" entry chosen by the form reset stays
    /// selected only when -1 is in the string. Empty entries, such as the one after a trailing ';',
    /// are dropped. Ids with no matching item are ignored.
    /// </summary>
    private void setCategories(string categories)
    {
        foreach (ListItem li in lbColumns.Items)
            li.Selected = false;

        // select if specified in string
        string[] split = categories.Split(
                                ";".ToCharArray(),
                                StringSplitOptions.RemoveEmptyEntries
                                );
        foreach (string columnId in split)
        {
            if (lbColumns.Items.FindByValue(columnId) != null)
            {
                lbColumns.Items.FindByValue(columnId).Selected = true;
            }
        }
    }// setCategories

    protected void Page_Load(object sender, EventArgs e)
    {
        // On postback the controls and the cached table come back from ViewState. Rebinding here
        // would overwrite the values the admin entered.
        if (IsPostBack) 
            return;

        // first time load the items
        bindData();
    }// Page_Load

    /// <summary>
    /// Updates the selected list in place by its drop-down id. It then reloads and selects the list
    /// again by that id, so the form shows what was stored.
    /// </summary>
    protected void btnSave_Click(object sender, EventArgs e)
    {
        // validate fields
        if (ddlArticlesList.SelectedIndex == -1)
        {
            Utils.JavaScript.Alert("Please choose List you wish to save.",
                                                this.Page);
            return;
        }
        // Uses the rename rule, which leaves the selected entry out of the duplicate check.
        if (!this.validateData(saveExisting: true)) return;

        // save changes
        string name = tbName.Text.Trim();
        string cols = this.getSelectedColumns();
        // ToInt32 is reached only after validateData has accepted all four texts with IsInteger.
        int leading = tbLeading.Text.Trim().ToInt32();
        int intro = tbIntro.Text.Trim().ToInt32();
        int columns = tbColumns.Text.Trim().ToInt32();
        int links = tbLinks.Text.Trim().ToInt32();
        string order = ddlOrder.SelectedValue.Trim();
        bool paging = cbPaging.Checked;
        bool pagingResults = cbPagingResults.Checked;
        bool titleVisible = cbTitleVisible.Checked;
        bool titleClickable = cbTitleClickable.Checked;
        bool showAuthor = cbShowAuthor.Checked;
        bool showDate = cbShowDate.Checked;
        bool showHits = cbShowHits.Checked;
        string hits = tbHits.Text.Trim();
        bool showReadMore = cbShowReadMore.Checked;
        string readMore = tbReadMoreText.Text.Trim();
        // The id is read before bindData, because rebinding resets the drop-down's selection.
        int selected_id = ddlArticlesList.SelectedValue.Trim().ToInt32();

        ZAdmin.ArticlesList.SaveList(selected_id,
                                     name, cols, leading, intro, columns, links, order, paging, pagingResults,
                                     titleVisible, titleClickable, showAuthor, showDate, showHits, hits, showReadMore, readMore);

        // save okay, refresh list
        bindData();

        foreach (ListItem li in ddlArticlesList.Items)
        {
            if (li.Value.Trim() == selected_id.ToString())
            {
                // Clearing the index first keeps a single item selected. A DropDownList with two
                // items marked Selected raises an error when it renders.
                ddlArticlesList.SelectedIndex = -1;
                li.Selected = true;
                // Refills the form from the cached row of the reselected list. This replaces the
                // first list's values that bindData loaded.
                ddlArticlesList_SelectedIndexChanged(null, null);
                break;
            }
        }
        Utils.JavaScript.Alert("Articles List saved!",
                                                this.Page);

    }// btnSave_Click

    /// <summary>
    /// Creates a new list. The new row's id is not known here, so the selection after the reload
    /// matches on the trimmed name instead.
    /// </summary>
    protected void btnAdd_Click(object sender, EventArgs e)
    {
        // validate fields
        if (!this.validateData(saveExisting: false)) return;

        // save changes
        string name = tbName.Text.Trim();
        string cols = this.getSelectedColumns();
        int leading = tbLeading.Text.Trim().ToInt32();
        int intro = tbIntro.Text.Trim().ToInt32();
        int columns = tbColumns.Text.Trim().ToInt32();
        int links = tbLinks.Text.Trim().ToInt32();
        string order = ddlOrder.SelectedValue.Trim();

        bool paging = cbPaging.Checked;
        bool pagingResults = cbPagingResults.Checked;
        bool titleVisible = cbTitleVisible.Checked;
        bool titleClickable = cbTitleClickable.Checked;
        bool showAuthor = cbShowAuthor.Checked;
        bool showDate = cbShowDate.Checked;
        bool showHits = cbShowHits.Checked;
        string hits = tbHits.Text.Trim();
        bool showReadMore = cbShowReadMore.Checked;
        string readMore = tbReadMoreText.Text.Trim();

        ZAdmin.ArticlesList.AddList(name, cols, leading, intro, columns, links, order, paging, pagingResults,
                                    titleVisible, titleClickable, showAuthor, showDate, showHits, hits, showReadMore, readMore);

        // save okay, reload list
        bindData();

        foreach (ListItem li in ddlArticlesList.Items)
        {
            // A case-sensitive match of trimmed text. The name was trimmed when it was read, so it
            // compares the same way it was stored.
            if (li.Text.Trim() == name)
            {
                ddlArticlesList.SelectedIndex = -1;
                li.Selected = true;
                ddlArticlesList_SelectedIndexChanged(null, null);
                break;
            }
        }
        Utils.JavaScript.Alert("Articles List added!",
                                                this.Page);
    }// btnAdd_Click

    /// <summary>
    /// Deletes the selected list by id. Afterwards bindData leaves the drop-down on its first entry
    /// and fills the form from it.
    /// </summary>
    protected void btnDelete_Click(object sender, EventArgs e)
    {
        if (ddlArticlesList.SelectedIndex == -1)
        {
            Utils.JavaScript.Alert("Please choose List you wish to delete.", this.Page);
            return;
        }

        int selected_id = ddlArticlesList.SelectedValue.Trim().ToInt32();
        ZAdmin.ArticlesList.DeleteArticlesList(selected_id);

        // save okay, reload list
        bindData();

        Utils.JavaScript.Alert("Articles List deleted!",
                                                this.Page);
    }//btnDelete_Click

    /// <summary>
    /// Resets every field first, so no value from the previous list remains when nothing is
    /// selected or no row matches. It then copies the matching cached row into the controls.
    /// Besides handling the drop-down event, it is called directly with null arguments after each
    /// bind and save.
    /// </summary>
    protected void ddlArticlesList_SelectedIndexChanged(object sender, EventArgs e)
    {
        tbName.Text = "";
        tbLeading.Text = "1";
        tbIntro.Text = "3";
        tbColumns.Text = "2";
        tbLinks.Text = "5";
        lbColumns.SelectedIndex = 0;
        ddlOrder.SelectedIndex = 0;
        cbPaging.Checked = true;
        cbPagingResults.Checked = true;
        cbTitleClickable.Checked = true;
        cbTitleVisible.Checked = true;
        cbShowAuthor.Checked = false;
        cbShowDate.Checked = false;
        cbShowHits.Checked = false;
        tbHits.Text = "";
        cbShowReadMore.Checked = true;
        tbReadMoreText.Text = "";

        // no list selected
        if (ddlArticlesList.SelectedIndex == -1) return;

        // load list
        string selected_id = ddlArticlesList.SelectedValue.Trim();

        // Uses the table cached by bindData. Ids are compared as trimmed strings, so the
        // drop-down's string value can match the row's id.
        DataTable lists = ViewState["lists"] as DataTable;
        foreach (DataRow dr in lists.Rows)
        {
            if (dr["id"].ToString().Trim() == selected_id)
            {
                string name = dr["name"].NullToEmptyString().Trim();
                string leading = dr["leading"].ToString().Trim();
                string intro = dr["intro"].ToString().Trim();
                string columns = dr["columns"].ToString().Trim();
                string links = dr["links"].ToString().Trim();
                string categories = dr["categories"].ToString().Trim();
                string ordering = dr["ordering"].ToString().Trim();
                bool paging = dr["spaging"].NullToFalseValue();
                bool pagingResults = dr["spaging_results"].NullToFalseValue();
                bool titleVisible = dr["stitle"].NullToFalseValue();
                bool titleClickable = dr["sclickable"].NullToFalseValue();
                bool showAuthor = dr["sauthor"].NullToFalseValue();
                bool showDate = dr["sdate"].NullToFalseValue();
                bool showHits = dr["shits"].NullToFalseValue();
                string hitsText = dr["hits_text"].ToString().Trim();
                bool showReadMore = dr["sreadmore"].NullToFalseValue();
                string readMore = dr["readmore_text"].ToString().Trim();



                tbName.Text = name;
                tbLeading.Text = leading;
                tbIntro.Text = intro;
                tbColumns.Text = columns;
                tbLinks.Text = links;
                // Selects the stored column ids in the list box from the semicolon-joined string.
                this.setCategories(categories);

                cbPaging.Checked = paging;
                cbPagingResults.Checked = pagingResults;
                cbTitleVisible.Checked = titleVisible;
                cbTitleClickable.Checked = titleClickable;
                cbShowAuthor.Checked = showAuthor;
                cbShowDate.Checked = showDate;
                cbShowHits.Checked = showHits;
                tbHits.Text = hitsText;
                cbShowReadMore.Checked = showReadMore;
                tbReadMoreText.Text = readMore;

                // If the stored ordering matches no item, the order stays on the reset first
                // entry. Clearing the index before selecting keeps a single item selected.
                if (ddlOrder.Items.FindByValue(ordering) != null)
                {
                    ddlOrder.SelectedIndex = -1;
                    ddlOrder.Items.FindByValue(ordering).Selected = true;
                }
            }

        }

    }// ddlArticlesList_SelectedIndexChanged
}
