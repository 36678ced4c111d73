<%@ Page Language="C#" AutoEventWireup="true" CodeFile="UploadImage.aspx.cs" Inherits="UploadImage" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Upload image</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:FileUpload ID="fuThumbnail" runat="server" />
        <asp:Button ID="btnUploadThumbnail" runat="server" Text="Upload" OnClick="btnUploadThumbnail_Click" />
    </form>
</body>
</html>
