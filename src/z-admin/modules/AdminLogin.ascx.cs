/*
 * Handles the admin sign-in form. A click checks that both boxes are filled and looks the user up
 * by name and password. It then reads the allow text of the user's role and either shows the
 * disabled notice or stores the login and allowed modules in session and redirects to
 * Default.aspx.
 */
using System;
using System.Data;
using System.Web.Profile;
using System.Web.UI.WebControls;
using MethodExtensions;

public class z_admin_modules_AdminLogin : System.Web.UI.UserControl
{
    protected DefaultProfile Profile
    {
        get { return (DefaultProfile) this.Context.Profile; }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax) this.Context.ApplicationInstance; }
    }

    protected TextBox tboxUsername;

    protected TextBox tboxPassword;

    protected PlaceHolder phDisabled;

    protected Button btnLogin;



    protected void Page_Load(object sender, EventArgs e)
    {
        if (this.IsPostBack) return;

        // Hidden on first load and shown only when a matching account is flagged disabled.
        this.phDisabled.Visible = false;
    }

    protected void btnLogin_Click(object sender, EventArgs e)
    {
        string username = this.tboxUsername.Text.Trim();
        string password = this.tboxPassword.Text.Trim();

        if (username.Length == 0 || password.Length == 0)
        {
            Utils.JavaScript.Alert("Please enter your Username and Password.", this.Page);
            return;
        }

        DataTable user = ZAdmin.RolesLogins.GetUser(username, password);
        bool exists = user.Rows.Count > 0;

        if (!exists)
        {
            Utils.JavaScript.Alert("Invalid Username and/or Password", this.Page);
            return;
        }

        DataTable role = ZAdmin.RolesLogins.GetRole(user.Rows[0]["role"].NullToZero());
        // If no role row comes back, allowedModules is the empty string rather than an error.
        string allowedModules = role.Rows.Count > 0 ? role.Rows[0]["allow"].ToString().Trim() : "";
        bool disabled = user.Rows[0]["disabled"].NullToFalseValue();

        if (disabled)
        {
            this.phDisabled.Visible = true;
            return;
        }

        // These session keys are written only here, after every check has passed.
        this.Session["zadmin_login"] = username;
        this.Session["zadmin_allowedmodules"] = allowedModules;
        Response.Redirect("Default.aspx");
    }
}
