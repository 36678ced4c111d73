<%@ Control Language="C#" AutoEventWireup="true" CodeFile="MailSettings.ascx.cs" Inherits="z_admin_modules_MailSettings" %>
<fieldset>
    <legend>Mail Settings</legend>
    <p>Sender e-mail<br /><asp:TextBox ID="tboxEmail" runat="server" /></p>
    <p>Recipient e-mail<br /><asp:TextBox ID="tboxEmail2" runat="server" /></p>
    <p>Mail server<br /><asp:TextBox ID="tboxMailServer" runat="server" /></p>
    <p>Username<br /><asp:TextBox ID="tboxUsername" runat="server" /></p>
    <p>Password<br /><asp:TextBox ID="tboxPassword" runat="server" TextMode="Password" /></p>
    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
</fieldset>
