<%@ Control Language="C#" AutoEventWireup="true" CodeFile="ExtenderManager.ascx.cs" Inherits="z_admin_modules_ExtenderManager" %>
<fieldset>
    <legend>Extenders</legend>
    <p>Extender<br />
       <asp:DropDownList ID="ddlExtender" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlExtender_SelectedIndexChanged" />
       <asp:Button ID="btnExtenders" runat="server" Text="Reload" OnClick="btnExtenders_Click" /></p>
    <p>Title<br /><asp:TextBox ID="tbName" runat="server" /></p>
    <p>Description<br /><asp:TextBox ID="tbDescription" runat="server" TextMode="MultiLine" /></p>
    <p><asp:CheckBox ID="cbDisabled" runat="server" Text="Disabled" /></p>
    <p>ASCX file (z-admin/extenders)<br /><asp:DropDownList ID="ddlAscx" runat="server" /></p>
    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
    <asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
    <asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
</fieldset>
