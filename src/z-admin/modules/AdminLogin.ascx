<%@ Control Language="C#" AutoEventWireup="true" Src="AdminLogin.ascx.cs" Inherits="z_admin_modules_AdminLogin" %>
<fieldset>
    <legend>z-admin login</legend>
    <asp:PlaceHolder ID="phDisabled" runat="server">
        <p style="color:red;">This login is disabled.</p>
    </asp:PlaceHolder>
    <p><asp:Label runat="server" AssociatedControlID="tboxUsername" Text="Username" /><br />
       <asp:TextBox ID="tboxUsername" runat="server" /></p>
    <p><asp:Label runat="server" AssociatedControlID="tboxPassword" Text="Password" /><br />
       <asp:TextBox ID="tboxPassword" runat="server" TextMode="Password" /></p>
    <asp:Button ID="btnLogin" runat="server" Text="Login" OnClick="btnLogin_Click" />
</fieldset>
