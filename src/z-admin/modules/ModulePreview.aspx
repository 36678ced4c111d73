<%@ Page Language="C#" AutoEventWireup="true" CodeFile="ModulePreview.aspx.cs" Inherits="z_admin_modules_ModulePreview" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Module preview</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:PlaceHolder ID="phWidget" runat="server" />
        <asp:PlaceHolder ID="phProperties" runat="server" />
        <asp:Button ID="btnApply" runat="server" Text="Apply" OnClick="btnApply_Click" />
    </form>
</body>
</html>
