<%@ Page Language="C#" AutoEventWireup="true" CodeFile="Default.aspx.cs" Inherits="z_admin_Default" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>z-admin</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:PlaceHolder ID="phMenu" runat="server" />
        <asp:PlaceHolder ID="phModule" runat="server" />
    </form>
</body>
</html>
