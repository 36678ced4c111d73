<%@ Control Language="C#" AutoEventWireup="true" CodeFile="ExtenderLoader.ascx.cs" Inherits="z_admin_modules_ExtenderLoader" %>
<asp:PlaceHolder ID="phExtender" runat="server" />
