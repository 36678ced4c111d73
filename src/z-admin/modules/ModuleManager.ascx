<%@ Control Language="C#" AutoEventWireup="true" CodeFile="ModuleManager.ascx.cs" Inherits="z_admin_modules_ModuleManager" %>
<fieldset>
    <legend>Modules</legend>
    <p>Module<br />
       <asp:DropDownList ID="ddlModules" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlModules_SelectedIndexChanged" /></p>
    <p>Name<br /><asp:TextBox ID="tbModuleName" runat="server" /></p>
    <p>Description<br /><asp:TextBox ID="tbDescription" runat="server" TextMode="MultiLine" /></p>
    <p>ASCX file (widgets/custom)<br />
       <asp:DropDownList ID="ddlAscx" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlAscx_SelectedIndexChanged" />
       <asp:ImageButton ID="btnDelModule" runat="server" AlternateText="Delete file" OnClick="btnDelModule_Click" />
       <asp:Button ID="btnBindModules" runat="server" Text="Reload files" OnClick="btnBindModules_Click" /></p>
    <fieldset id="fsModulePreview" runat="server">
        <legend>Preview</legend>
        <asp:Literal ID="litInfoArea" runat="server" Text="<p>This module has published properties: set them in the preview and apply them before you save.</p>" />
        <iframe id="moduleFrame" runat="server" width="600" height="300" frameborder="0"></iframe><br />
        <asp:Button ID="btnConfigPreview" runat="server" Text="Reload preview" OnClick="btnConfigPreview_Click" />
    </fieldset>
    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
    <asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
    <asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
    <asp:Button ID="btnDeleteAll" runat="server" Text="Delete with file" OnClick="btnDeleteAll_Click" />
</fieldset>
