<%@ Control Language="C#" AutoEventWireup="true" Src="WebUsers.ascx.cs" Inherits="z_admin_modules_WebUsers" %>
<%@ Register Assembly="obout_ComboBox" Namespace="Obout.ComboBox" TagPrefix="obout" %>
<asp:PlaceHolder ID="phLogins" runat="server">
<fieldset>
    <legend>Web Users</legend>
    <p>Find user (type part of the name)<br />
       <obout:ComboBox ID="webUsers" runat="server" OnLoadingItems="webUsers_LoadingItems"
           OnSelectedIndexChanged="webUsers_SelectedIndexChanged" OnTextChanged="webUsers_TextChanged" />
       <asp:Button ID="btnDisplayUser" runat="server" Text="Display" OnClick="btnDisplayUser_Click" /></p>
    <p>Username<br /><asp:TextBox ID="tbUsername" runat="server" /></p>
    <p>Password<br /><asp:TextBox ID="tbPassword" runat="server" TextMode="Password" /></p>
    <p>Password confirmation<br /><asp:TextBox ID="tbPassword2" runat="server" TextMode="Password" /></p>
    <p>E-mail<br /><asp:TextBox ID="tbEmail" runat="server" /></p>
    <p>First name<br /><asp:TextBox ID="tbFirstName" runat="server" /></p>
    <p>Last name<br /><asp:TextBox ID="tbLastName" runat="server" /></p>
    <p>Group<br /><asp:DropDownList ID="ddlGroup" runat="server" /></p>
    <p><asp:CheckBox ID="cbDisabled" runat="server" Text="Disabled" /></p>
    <p>Comment<br /><asp:TextBox ID="tbComment" runat="server" TextMode="MultiLine" /></p>
    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
    <asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
    <asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
    <asp:Button ID="btnLogins" runat="server" Text="Groups" OnClick="btnLogins_Click" />
</fieldset>
</asp:PlaceHolder>
<asp:PlaceHolder ID="phGroups" runat="server">
<fieldset>
    <legend>Groups</legend>
    <p>Group<br />
       <asp:DropDownList ID="ddlGroupName" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlGroup_SelectedIndexChanged" /></p>
    <p>Name<br /><asp:TextBox ID="tbName" runat="server" /></p>
    <asp:Button ID="btnSaveGroup" runat="server" Text="Save" OnClick="btnSaveGroup_Click" />
    <asp:Button ID="btnAddGroup" runat="server" Text="Add" OnClick="btnAddGroup_Click" />
    <asp:Button ID="btnDeleteGroup" runat="server" Text="Delete" OnClick="btnDeleteGroup_Click" />
    <asp:Button ID="btnLogins1" runat="server" Text="Users" OnClick="btnLogins_Click1" />
</fieldset>
</asp:PlaceHolder>
