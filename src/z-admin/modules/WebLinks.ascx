<%@ Control Language="C#" AutoEventWireup="true" CodeFile="WebLinks.ascx.cs" Inherits="z_admin_modules_WebLinks" %>
<fieldset>
    <legend>Web Links</legend>
    <p>Link<br />
       <asp:DropDownList ID="ddlLink" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlLink_SelectedIndexChanged" /></p>
    <p>Title<br /><asp:TextBox ID="tbTitle" runat="server" /></p>
    <p>Url<br /><asp:TextBox ID="tbUrl" runat="server" /></p>
    <p>Order<br /><asp:TextBox ID="tbOrder" runat="server" /></p>
    <p><asp:CheckBox ID="cbActive" runat="server" Text="Active" Checked="true" /></p>
    <p>Description<br /><asp:TextBox ID="tbDescription" runat="server" TextMode="MultiLine" /></p>
    <p>Thumbnail<br />
       <asp:DropDownList ID="ddlThumbnail" runat="server">
           <asp:ListItem Value="none">No thumbnail</asp:ListItem>
           <asp:ListItem Value="small">Small</asp:ListItem>
           <asp:ListItem Value="large">Large</asp:ListItem>
       </asp:DropDownList></p>
    <p>Clicks: <asp:Literal ID="litClicks" runat="server" />
       <asp:Button ID="btnResetClick" runat="server" Text="Reset clicks" OnClick="btnResetClick_Click" /></p>
    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
    <asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
    <asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
</fieldset>
