<%@ Page language="c#" Codebehind="dlgFavoritesAdd.aspx.cs" AutoEventWireup="false" Inherits="Intranet.dlgFavoritesAdd" %>
<html>
<head><title>Favorites</title></head>
<body>
<form id="Form1" method="post" runat="server">
<table>
<tr><td>Name</td><td><asp:TextBox id="FavoriteName" runat="server" Columns="40" /></td></tr>
<tr><td>URL</td><td><asp:TextBox id="FavoriteURL" runat="server" Columns="40" /></td></tr>
</table>
<asp:Button id="cmdSave" runat="server" Text="Save" />
</form>
</body>
</html>
