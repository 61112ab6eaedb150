<%@ Page language="c#" Codebehind="dlgAddClient_z.aspx.cs" AutoEventWireup="false" Inherits="Intranet.dlgAddClient_z" %>
<html>
<head><title>Add Client</title></head>
<body>
<form id="Form1" method="post" runat="server">
<table>
<tr><td>Client name</td><td><asp:TextBox id="txtClientName" runat="server" Width="300" /></td></tr>
<tr><td valign="top">Notes</td><td><asp:TextBox id="txtNotes" runat="server" TextMode="MultiLine" Rows="5" Width="300" /></td></tr>
<tr><td></td><td><asp:Button id="cmdSave" runat="server" Text="Save" /> <input type="button" value="Cancel" onclick="window.close()"></td></tr>
</table>
</form>
</body>
</html>
