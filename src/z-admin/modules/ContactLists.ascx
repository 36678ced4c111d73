<%@ Control Language="C#" AutoEventWireup="true" CodeFile="ContactLists.ascx.cs" Inherits="z_admin_modules_ContactLists" %>
<fieldset>
    <legend>Contacts Lists</legend>
    <p>Contacts List<br />
       <asp:DropDownList ID="ddlContactsList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlContactsList_SelectedIndexChanged" /></p>
    <p>Name<br /><asp:TextBox ID="tbName" runat="server" /></p>
    <p>Category<br /><asp:DropDownList ID="ddlCategory" runat="server" /></p>
    <p>Sort by
       <asp:DropDownList ID="ddlSort" runat="server">
           <asp:ListItem>Name</asp:ListItem><asp:ListItem>Company</asp:ListItem>
           <asp:ListItem>City</asp:ListItem><asp:ListItem>Country</asp:ListItem>
       </asp:DropDownList>
       then by
       <asp:DropDownList ID="ddlSort2" runat="server">
           <asp:ListItem>Name</asp:ListItem><asp:ListItem>Company</asp:ListItem>
           <asp:ListItem>City</asp:ListItem><asp:ListItem>Country</asp:ListItem>
       </asp:DropDownList>
       then by
       <asp:DropDownList ID="ddlSort3" runat="server">
           <asp:ListItem>Name</asp:ListItem><asp:ListItem>Company</asp:ListItem>
           <asp:ListItem>City</asp:ListItem><asp:ListItem>Country</asp:ListItem>
       </asp:DropDownList></p>
    <p><asp:CheckBox ID="cbNameAsLink" runat="server" Text="Name is a link" />
       <asp:CheckBox ID="cbPaging" runat="server" Text="Paging" />
       <asp:CheckBox ID="cbPagingResults" runat="server" Text="Paging results" /></p>
    <p>Contacts per page <asp:TextBox ID="tbCpp" runat="server" Columns="3" />
       Columns <asp:TextBox ID="tbColumns" runat="server" Columns="3" /></p>
    <p><asp:CheckBox ID="cbDetails" runat="server" Text="Details link" /> text <asp:TextBox ID="tbDetailsText" runat="server" /></p>
    <p>Visible fields<br />
       <asp:ListBox ID="lbVisibility" runat="server" SelectionMode="Multiple" Rows="12">
           <asp:ListItem Value="name">Name</asp:ListItem>
           <asp:ListItem Value="title">Title</asp:ListItem>
           <asp:ListItem Value="company">Company</asp:ListItem>
           <asp:ListItem Value="address">Address</asp:ListItem>
           <asp:ListItem Value="city">City</asp:ListItem>
           <asp:ListItem Value="phone">Phone</asp:ListItem>
           <asp:ListItem Value="mobile">Mobile</asp:ListItem>
           <asp:ListItem Value="fax">Fax</asp:ListItem>
           <asp:ListItem Value="web">Web</asp:ListItem>
           <asp:ListItem Value="country">Country</asp:ListItem>
           <asp:ListItem Value="note">Note</asp:ListItem>
           <asp:ListItem Value="email">E-mail</asp:ListItem>
       </asp:ListBox></p>
    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
    <asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
    <asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
</fieldset>
