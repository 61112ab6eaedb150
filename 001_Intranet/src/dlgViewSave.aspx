<%@ Page language="c#" Codebehind="dlgViewSave.aspx.cs" AutoEventWireup="false" Inherits="Intranet.dlgViewSave" %>
<html>
<head><title>Publish Layout</title></head>
<body>
<form id="Form1" method="post" runat="server">
Give every user this view's modules in the places they have here?
<asp:Button id="cmdSave" runat="server" Text="Publish" />
<input type="button" value="Cancel" onclick="window.close()">
</form>
</body>
</html>
