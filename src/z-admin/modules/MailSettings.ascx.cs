/*
 * Shows and stores the mail settings held in ZAdmin configuration keys: two addresses joined by
 * ';' in mail_addr, the server, the user name and the password. Page_Load fills the boxes on the
 * first load only, and btnSave_Click writes all four keys back.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class z_admin_modules_MailSettings : System.Web.UI.UserControl
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if (IsPostBack) return;

        string[] emails = ZAdmin.Configuration.GetConfigurationValue("mail_addr").
                                Rows[0]["value"].ToString().Trim().
                                Split(";".ToCharArray());
        string server = ZAdmin.Configuration.GetConfigurationValue("mail_server").
                               Rows[0]["value"].ToString().Trim();
        string username = ZAdmin.Configuration.GetConfigurationValue("mail_user").
                               Rows[0]["value"].ToString().Trim();

        // server email configurations
        try
        {
            // If the stored value has fewer than two parts, the index throws and both boxes are
            // cleared, even when the first address was there.
            tboxEmail.Text = emails[0];
            tboxEmail2.Text = emails[1];
        }
        catch
        {
            tboxEmail.Text = "";
            tboxEmail2.Text = "";
        }

        tboxMailServer.Text = server;
        tboxUsername.Text = username;
        // The stored password is not written into the page; the password box stays empty.
    }//Page_Load

    protected void btnSave_Click(object sender, EventArgs e)
    {
        string email = tboxEmail.Text.Trim();
        string email2 = tboxEmail2.Text.Trim();

        // Both addresses are required. They are joined with ';' so that Page_Load can split them
        // back in the same order.
        if (email.Length == 0)
        {
            Utils.JavaScript.Alert("Unesite e-mail adresu pošiljatelja.", this.Page);
            return;
        }

        if (email2.Length == 0)
        {
            Utils.JavaScript.Alert("Unesite e-mail adresu primatelja.",this.Page);
            return;
        }

        // update configurations

        string emailValue = email + ";" + email2;
        string server = tboxMailServer.Text.Trim();
        string username = tboxUsername.Text.Trim();
        // An empty password box keeps the stored password.
        string password = tboxPassword.Text.Trim();
        // When the box is empty, the stored password is read and written back unchanged.
        if (password.Length == 0)
            password = ZAdmin.Configuration.GetConfigurationValue("mail_password").
                              Rows[0]["value"].ToString().Trim();

        ZAdmin.Configuration.UpdateKey("mail_addr", emailValue, false);
        ZAdmin.Configuration.UpdateKey("mail_server", server, false);
        ZAdmin.Configuration.UpdateKey("mail_user", username, false);
        // No confirmation message is shown after the four updates.
        ZAdmin.Configuration.UpdateKey("mail_password", password, false);

    }//btnSave_Click
}
