<%@ Control Language="C#" AutoEventWireup="true" CodeFile="ArticlesList.ascx.cs" Inherits="z_admin_modules_ArticlesList" %>
<fieldset>
    <legend>Articles Lists</legend>
    <p>Articles List<br />
       <asp:DropDownList ID="ddlArticlesList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlArticlesList_SelectedIndexChanged" /></p>
    <p>Name<br /><asp:TextBox ID="tbName" runat="server" /></p>
    <p>Columns of articles<br /><asp:ListBox ID="lbColumns" runat="server" SelectionMode="Multiple" Rows="6" /></p>
    <p>Leading <asp:TextBox ID="tbLeading" runat="server" Columns="3" />
       Intro <asp:TextBox ID="tbIntro" runat="server" Columns="3" />
       Columns <asp:TextBox ID="tbColumns" runat="server" Columns="3" />
       Links <asp:TextBox ID="tbLinks" runat="server" Columns="3" /></p>
    <p>Ordering<br />
       <asp:DropDownList ID="ddlOrder" runat="server">
           <asp:ListItem Value="date_desc">Newest first</asp:ListItem>
           <asp:ListItem Value="date_asc">Oldest first</asp:ListItem>
           <asp:ListItem Value="title">Title</asp:ListItem>
           <asp:ListItem Value="hits">Most read</asp:ListItem>
       </asp:DropDownList></p>
    <p><asp:CheckBox ID="cbPaging" runat="server" Text="Paging" />
       <asp:CheckBox ID="cbPagingResults" runat="server" Text="Paging results" /></p>
    <p><asp:CheckBox ID="cbTitleVisible" runat="server" Text="Show title" />
       <asp:CheckBox ID="cbTitleClickable" runat="server" Text="Title is a link" />
       <asp:CheckBox ID="cbShowAuthor" runat="server" Text="Show author" />
       <asp:CheckBox ID="cbShowDate" runat="server" Text="Show date" /></p>
    <p><asp:CheckBox ID="cbShowHits" runat="server" Text="Show hits" /> text <asp:TextBox ID="tbHits" runat="server" /></p>
    <p><asp:CheckBox ID="cbShowReadMore" runat="server" Text="Show read more" /> text <asp:TextBox ID="tbReadMoreText" runat="server" /></p>
    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
    <asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
    <asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
</fieldset>
