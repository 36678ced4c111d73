<%@ Page Language="C#" AutoEventWireup="true" CodeFile="XmlContentPreview.aspx.cs" Inherits="z_admin_modules_XmlContentPreview" %>
