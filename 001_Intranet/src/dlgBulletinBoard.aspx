<%@ Page language="c#" Codebehind="dlgBulletinBoard.aspx.cs" AutoEventWireup="false" Inherits="Intranet.dlgBulletinBoard" %>
<html>
<head><title>Bulletin Board - Post a Message</title></head>
<body>
<form id="Form1" method="post" runat="server">
<table>
<tr><td>Subject</td><td><asp:TextBox id="Subject" runat="server" Columns="40" MaxLength="255" /></td></tr>
<tr><td valign="top">Message</td><td><asp:TextBox id="Details" runat="server" TextMode="MultiLine" Rows="8" Columns="40" /></td></tr>
<tr><td></td><td><asp:Button id="cmdSave" runat="server" Text="Post" /> <input type="button" value="Cancel" onclick="window.close()"></td></tr>
</table>
</form>
</body>
</html>
