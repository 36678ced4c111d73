<%@ Control Language="C#" AutoEventWireup="true" Src="Galleries.ascx.cs" Inherits="z_admin_modules_Galleries" %>
<fieldset>
    <legend>Galleries</legend>
    <p>Gallery<br />
       <asp:DropDownList ID="ddlGalleries" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlGalleries_SelectedIndexChanged" /></p>
    <p>Name<br /><asp:TextBox ID="tboxName" runat="server" /></p>
    <p>Image (assets/galleries)<br />
       <asp:DropDownList ID="ddlImage" runat="server" />
       <asp:ImageButton ID="btnAddImage" runat="server" AlternateText="Add image to gallery" OnClick="btnAddImage_Click" /></p>
    <p>Upload an image<br />
       <iframe src="<%= ResolveUrl("~/UploadImage.aspx?sessionValue=gallery") %>" width="500" height="60" frameborder="0"></iframe>
       <asp:Button ID="btnBindImages" runat="server" Text="Refresh images" OnClick="btnBindImages_Click" style="display:none" />
       <script type="text/javascript">
           function bindImages() { document.getElementById('<%= btnBindImages.ClientID %>').click(); }
       </script></p>
    <asp:DataList ID="dlImagesInGallery" runat="server" RepeatColumns="4" OnItemCommand="dlImagesInGallery_ItemCommand">
        <ItemTemplate>
            <img src='<%# ResolveUrl("~/assets/galleries/" + Eval("image")) %>' alt='<%# Eval("image") %>' width="100" /><br />
            <%# Eval("image") %>
            <asp:LinkButton ID="lbDeletePic" runat="server" Text="Remove" CommandName="delete_pic" CommandArgument='<%# Eval("image") %>' />
        </ItemTemplate>
    </asp:DataList>
    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
    <asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
    <asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
    <asp:Button ID="btnDeleteAll" runat="server" Text="Delete with images" OnClick="btnDeleteAll_Click" />
</fieldset>
