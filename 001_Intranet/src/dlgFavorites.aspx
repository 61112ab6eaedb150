<%@ Page language="c#" Codebehind="dlgFavorites.aspx.cs" AutoEventWireup="false" Inherits="Intranet.dlgFavorites" %>
<html>
<head><title>Favorites</title></head>
<body>
<form id="Form1" method="post" runat="server">
<iframe id="fFavorites" runat="server" width="100%" height="360" frameborder="0"></iframe><br>
<input type="button" value="Close" onclick="opener.top.parent.fr_main.closeDialog();window.close()">
</form>
</body>
</html>
