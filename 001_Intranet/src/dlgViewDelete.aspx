<%@ Page language="c#" Codebehind="dlgViewDelete.aspx.cs" AutoEventWireup="false" Inherits="Intranet.dlgViewDelete" %>
<html>
<head><title>Delete View</title></head>
<body>
<form id="Form1" method="post" runat="server">
Delete this view and its module layout?
<asp:Button id="cmdDelete" runat="server" Text="Delete" />
<input type="button" value="Cancel" onclick="window.close()">
</form>
</body>
</html>
