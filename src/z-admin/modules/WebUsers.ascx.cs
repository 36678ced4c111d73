/*
 * Manages site users and user groups through ZAdmin.WebUsersGroups on two panels, only one of
 * which is visible at a time. bindData loads all users and groups into ViewState and the group
 * lists. The user combo box is filled by a case-insensitive search over that users table, and
 * picking a user copies its row into the form. validateUser and validateGroup check input and name
 * or e-mail clashes against the loaded data before each change, and every successful change calls
 * bindData again so ViewState and the lists reflect the database.
 */
using System;
using System.Data;
using System.Web.Profile;
using System.Web.UI.WebControls;
using MethodExtensions;

public class z_admin_modules_WebUsers : System.Web.UI.UserControl
{
    protected Button btnLogins;

    /// <summary>
    /// Items are filled on demand by webUsers_LoadingItems, with the username as both text and
    /// value.
    /// </summary>
    protected Obout.ComboBox.ComboBox webUsers;

    protected Button btnDisplayUser;

    protected TextBox tbUsername;

    protected TextBox tbPassword;

    protected TextBox tbComment;

    protected DefaultProfile Profile
    {
        get { return (DefaultProfile) this.Context.Profile; }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax) this.Context.ApplicationInstance; }
    }

    protected TextBox tbPassword2;

    protected TextBox tbEmail;

    protected TextBox tbFirstName;

    protected TextBox tbLastName;

    protected DropDownList ddlGroup;

    protected CheckBox cbDisabled;

    protected Button btnSave;

    protected Button btnAdd;

    protected Button btnDelete;

    protected PlaceHolder phLogins;

    protected Button btnLogins1;

    protected DropDownList ddlGroupName;

    protected TextBox tbName;

    protected Button btnSaveGroup;

    protected Button btnAddGroup;

    protected Button btnDeleteGroup;

    protected PlaceHolder phGroups;



    /// <summary>
    /// Must run after every change, since validation and the user search read these ViewState
    /// copies, not the database.
    /// </summary>
    private void bindData()
    {
        DataTable dt = ZAdmin.WebUsersGroups.GetAllUsers();
        DataTable dtGroups = ZAdmin.WebUsersGroups.GetAllGroups();

        this.ViewState["users"] = dt;
        this.ViewState["groups"] = dtGroups;

        // bind ddlGroup
        this.ddlGroup.Items.Clear();
        // Value 0 stands for a plain registered user with no group and is always the first item,
        // so a form reset can select index 0.
        this.ddlGroup.Items.Add(new ListItem("Registered user", "0"));
        foreach (DataRow row in dtGroups.Rows)
            this.ddlGroup.Items.Add(new ListItem(row["name"].ToString().Trim(), row["id"].ToString().Trim()));

        // bind ddlGroupName
        this.ddlGroupName.DataSource = dtGroups;
        this.ddlGroupName.DataTextField = "name";
        this.ddlGroupName.DataValueField = "ID";
        this.ddlGroupName.DataBind();

        // Refreshes the form for whatever user and group remain selected, clearing the fields when
        // there is none.
        this.webUsers_SelectedIndexChanged(null, null);
        this.ddlGroup_SelectedIndexChanged(null, null);
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (this.IsPostBack) return;

        // The first load shows the user panel, and the group panel stays hidden until switched to.
        this.phLogins.Visible = true;
        this.phGroups.Visible = false;

        this.bindData();
    }

    protected void webUsers_LoadingItems(object sender, Obout.ComboBox.ComboBoxLoadingItemsEventArgs e)
    {
        // The list is rebuilt on every search, and blank search text leaves it empty; matching is
        // a case-insensitive substring test, so ann finds Joanna.
        this.webUsers.Items.Clear();
        if (e.Text.Trim().Length < 1)
            return;

        string search_str = e.Text.Trim().ToLower();
        DataTable dt = this.ViewState["users"] as DataTable;

        foreach (DataRow row in dt.Rows)
        {
            string username = row["username"].ToString().Trim();
            if (username.ToLower().Contains(search_str))
                this.webUsers.Items.Add(new Obout.ComboBox.ComboBoxItem(username, username));
        }
    }

    protected void webUsers_SelectedIndexChanged(object sender,
                                 Obout.ComboBox.ComboBoxItemEventArgs e)
    {
        // Every field is cleared first, so nothing from a previous user remains when no user is
        // selected or no row matches.
        this.tbEmail.Text = "";
        this.tbFirstName.Text = "";
        this.tbLastName.Text = "";
        this.tbPassword.Text = "";
        this.tbPassword2.Text = "";
        this.tbUsername.Text = "";
        this.ddlGroup.SelectedIndex = 0;
        this.cbDisabled.Checked = false;
        this.tbComment.Text = "";

        if (this.webUsers.SelectedIndex == -1) return;

        string username_to_edit = this.webUsers.SelectedValue.Trim();
        DataTable dt = this.ViewState["users"] as DataTable;

        foreach (DataRow row in dt.Rows)
        {
            string username = row["username"].ToString().Trim();
            string email = row["email"].ToString().Trim();
            string first = row["first"].ToString().Trim();
            string last = row["last"].ToString().Trim();
            int group = row["group_id"].ToString().Trim().ToInt32();
            bool disabled = row["disabled"].NullToFalseValue();
            string comment = row["comment"].ToString().Trim();

            // Usernames are compared exactly here, unlike the case-insensitive search.
            if (username != username_to_edit) continue;

            this.tbUsername.Text = username;
            this.tbFirstName.Text = first;
            this.tbLastName.Text = last;
            this.tbEmail.Text = email;
            this.cbDisabled.Checked = disabled;
            this.tbComment.Text = comment;

            // A group id missing from ddlGroup, such as one of a deleted group, leaves the user
            // shown as Registered user at index 0.
            this.ddlGroup.SelectedIndex = 0;
            if (this.ddlGroup.Items.FindByValue(group.ToString()) != null)
            {
                // Clearing first avoids two selected items, which a DropDownList does not allow.
                this.ddlGroup.SelectedIndex = -1;
                this.ddlGroup.Items.FindByValue(group.ToString()).Selected = true;
            }

            break;
        }
    }

    protected void webUsers_TextChanged(object sender, EventArgs e)
    {
        // Typing in the combo box reloads the form for whatever item is selected at that moment.
        this.webUsers_SelectedIndexChanged(null, null);
    }

    /// <summary>
    /// Shows an alert and returns false at the first failed check, in this order: required fields,
    /// matching passwords, minimum length 6 for username and password, e-mail format, then clashes
    /// with the loaded users.
    /// </summary>
    private bool validateUser(bool forNewUser)
    {
        string username = this.tbUsername.Text.Trim();
        string password = this.tbPassword.Text.Trim();
        string password2 = this.tbPassword2.Text.Trim();
        string email = this.tbEmail.Text.Trim();

        if (username.Length == 0 || password.Length == 0 || password2.Length == 0 || email.Length == 0)
        {
            Utils.JavaScript.Alert("Username, Password, Password confirmation and E-Mail are required fields.", this.Page);
            return (false);
        }

        if (password != password2)
        {
            Utils.JavaScript.Alert("Password and Password confirmation must be identical!", this.Page);
            return (false);
        }

        // Lengths are counted after trimming, so a username typed with spaces around five letters
        // counts as 5 and is refused.
        if (username.Length < 6)
        {
            Utils.JavaScript.Alert("Username length must be at least 6 characters long.", this.Page);
            return (false);
        }

        if (password.Length < 6)
        {
            Utils.JavaScript.Alert("Password length must be at least 6 characters long.", this.Page);
            return (false);
        }

        if (!Utils.Misc.IsValidEmail(email))
        {
            Utils.JavaScript.Alert("E-mail address is not valid.", this.Page);
            return (false);
        }

        DataTable dt = this.ViewState["users"] as DataTable;
        foreach (DataRow row in dt.Rows)
        {
            string username2 = row["username"].ToString().Trim();
            string email2 = row["email"].ToString().Trim();

            // For a new user, any existing username or e-mail, ignoring case, is a clash.
            if (forNewUser)
            {
                if (username2.ToLower() == username.ToLower())
                {
                    Utils.JavaScript.Alert("This Username already exists!", this.Page);
                    return (false);
                }

                if (email2.ToLower() == email.ToLower())
                {
                    Utils.JavaScript.Alert("This E-Mail address already exists!", this.Page);
                    return (false);
                }
            }
            else
            {
                // When editing, a username clash counts only if the name was changed away from the
                // selected user's, and an e-mail clash only if that e-mail belongs to another
                // user; editing bob while keeping his own e-mail passes, but using ann's e-mail
                // fails.
                if (username.ToLower() != this.webUsers.SelectedValue.Trim().ToLower() &&
                    username2.ToLower() == username.ToLower())
                {
                    Utils.JavaScript.Alert("This Username already exists!", this.Page);
                    return (false);
                }

                if (email2.ToLower() == email.ToLower() &&
                    username2.ToLower() != this.webUsers.SelectedValue.Trim().ToLower())
                {
                    Utils.JavaScript.Alert("This E-Mail address already exists!", this.Page);
                    return (false);
                }
            }
        }

        return (true);
    }

    protected void btnAdd_Click(object sender, EventArgs e)
    {
        string username = this.tbUsername.Text.Trim();
        string password = this.tbPassword.Text.Trim();
        string email = this.tbEmail.Text.Trim();
        string first = this.tbFirstName.Text.Trim();
        string last = this.tbLastName.Text.Trim();
        // ddlGroup values are group ids, with 0 for Registered user.
        int group = this.ddlGroup.SelectedValue.Trim().ToInt32();
        bool disabled = this.cbDisabled.Checked;
        string comment = this.tbComment.Text.Trim();

        // The values are read before validation, which reads the same boxes itself.
        if (!this.validateUser(true)) return;

        // The server's local current time is passed along with the form values.
        ZAdmin.WebUsersGroups.AddUser(username, password, email, first, last, group,
                        DateTime.Now, disabled, comment);

        Utils.JavaScript.Alert("New User added!", this.Page);
        // Reloading puts the new user into the ViewState table, so search and later clash checks
        // include it.
        this.bindData();
    }

    protected void btnSave_Click(object sender, EventArgs e)
    {
        if (this.webUsers.SelectedIndex == -1)
        {
            Utils.JavaScript.Alert("Please select User you wish to change.", this.Page);
            return;
        }

        // Empty password boxes keep the user's stored password, which the page does not show.
        if (this.tbPassword.Text.Trim().Length == 0 && this.tbPassword2.Text.Trim().Length == 0)
            foreach (DataRow row in (this.ViewState["users"] as DataTable).Rows)
                if (row["username"].ToString().Trim() == this.webUsers.SelectedValue.Trim())
                    this.tbPassword.Text = this.tbPassword2.Text = row["password"].ToString().Trim();

        string username = this.tbUsername.Text.Trim();
        string password = this.tbPassword.Text.Trim();
        string email = this.tbEmail.Text.Trim();
        string first = this.tbFirstName.Text.Trim();
        string last = this.tbLastName.Text.Trim();
        int group = this.ddlGroup.SelectedValue.Trim().ToInt32();
        // The username the user had when selected identifies the record, which lets the username
        // itself be changed.
        string username_to_edit = this.webUsers.SelectedValue.Trim();
        bool disabled = this.cbDisabled.Checked;
        string comment = this.tbComment.Text.Trim();

        // Validation sees any restored password, so leaving both password boxes blank passes the
        // password checks.
        if (!this.validateUser(false)) return;

        // save this user...
        ZAdmin.WebUsersGroups.UpdateUser(username_to_edit, username, password, email, first, last, group, disabled, comment);

        Utils.JavaScript.Alert("Existing user changed!", this.Page);
        this.bindData();
    }

    protected void btnDelete_Click(object sender, EventArgs e)
    {
        if (this.webUsers.SelectedIndex == -1)
        {
            Utils.JavaScript.Alert("Please select User you wish to delete.", this.Page);
            return;
        }

        string username_to_delete = this.webUsers.SelectedValue.Trim();
        // Deletion is keyed by the selected username; the form is reloaded afterwards.
        ZAdmin.WebUsersGroups.DeleteUser(username_to_delete);

        Utils.JavaScript.Alert("User deleted!", this.Page);
        this.bindData();
    }

    protected void btnDisplayUser_Click(object sender, EventArgs e)
    {
        this.webUsers_SelectedIndexChanged(null, null);
    }

    protected void btnLogins_Click(object sender, EventArgs e)
    {
        // Switches to the group panel, while btnLogins_Click1 switches back; only visibility
        // changes and no data is reloaded.
        this.phLogins.Visible = false;
        this.phGroups.Visible = true;
    }

    protected void btnLogins_Click1(object sender, EventArgs e)
    {
        this.phLogins.Visible = true;
        this.phGroups.Visible = false;
    }

    private bool validateGroup(string name, int action)
    {
        // action => 1 - Add, 2 - Update, 3 - Delete
        switch (action)
        {
            case 2:
                if (this.ddlGroupName.SelectedIndex == -1)
                {
                    Utils.JavaScript.Alert("Please select Group you wish to update.", this.Page);
                    return (false);
                }
                break;
            case 3:
                if (this.ddlGroupName.SelectedIndex == -1)
                {
                    Utils.JavaScript.Alert("Please select Group you wish to delete.", this.Page);
                    return (false);
                }
                break;
            default:
                break;
        }

        // A name is required for add and update, while delete needs only a selected group.
        if (name.Length == 0 && action != 3)
        {
            Utils.JavaScript.Alert("Please enter group name", this.Page);
            return (false);
        }

        // With no groups in the list the current id stays -1, which no item carries.
        string group_id = "-1";
        if (this.ddlGroupName.Items.Count > 0)
            group_id = this.ddlGroupName.SelectedValue.Trim();

        if (action != 3)
        {
            foreach (ListItem item in this.ddlGroupName.Items)
            {
                string name2 = item.Text.Trim();
                string id2 = item.Value.Trim();

                // Update clashes only with a group of another id, so renaming group 4 from Staff
                // to staff passes while taking a name held by group 7 fails; add clashes with any
                // existing name, ignoring case.
                if (action == 2 && name2.ToLower() == name.ToLower() && id2 != group_id)
                {
                    Utils.JavaScript.Alert("This name of group already exists!", this.Page);
                    return (false);
                }
                else if (action == 1 && name2.ToLower() == name.ToLower())
                {
                    Utils.JavaScript.Alert("This name of group already exists!", this.Page);
                    return (false);
                }
            }
        }

        return (true);
    }

    protected void btnSaveGroup_Click(object sender, EventArgs e)
    {
        // Edit Group
        string name = this.tbName.Text.Trim();
        if (!validateGroup(name, 2)) return;
        // The id is read only after validation has confirmed a group is selected.
        int id = this.ddlGroupName.SelectedValue.Trim().ToInt32();
        ZAdmin.WebUsersGroups.UpdateGroup(id, name);

        Utils.JavaScript.Alert("Group saved !", this.Page);
        this.bindData();
        this.ddlGroup_SelectedIndexChanged(null, null);
    }

    protected void btnAddGroup_Click(object sender, EventArgs e)
    {
        // Add Group
        string name = this.tbName.Text.Trim();
        if (!validateGroup(name, 1)) return;
        ZAdmin.WebUsersGroups.AddGroup(name);

        Utils.JavaScript.Alert("Group added !", this.Page);
        this.bindData();
        this.ddlGroup_SelectedIndexChanged(null, null);
    }

    protected void btnDeleteGroup_Click(object sender, EventArgs e)
    {
        // Delete Group
        string name = this.tbName.Text.Trim();
        // The name is passed but not checked when deleting.
        if (!validateGroup(name, 3)) return;
        int id = this.ddlGroupName.SelectedValue.Trim().ToInt32();
        ZAdmin.WebUsersGroups.DeleteGroup(id);

        Utils.JavaScript.Alert("Group deleted !\n(Note, Users and Pages referencing to this Group are updated.)", this.Page);
        this.bindData();
        this.ddlGroup_SelectedIndexChanged(null, null);
    }

    /// <summary>
    /// Copies the selected text of ddlGroupName, not ddlGroup, into the group-name box; with no
    /// groups the box stays empty.
    /// </summary>
    protected void ddlGroup_SelectedIndexChanged(object sender, EventArgs e)
    {
        this.tbName.Text = "";
        if (this.ddlGroupName.SelectedIndex == -1) return;

        this.tbName.Text = this.ddlGroupName.SelectedItem.Text.Trim();
    }
}
