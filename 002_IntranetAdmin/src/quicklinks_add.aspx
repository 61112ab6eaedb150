<%@ Page language="c#" Codebehind="quicklinks_add.cs.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.content_quicklinks_add" %>
<html>
<head><title>Add Quick Link</title></head>
<body>
<form id="Form1" method="post" runat="server">
<h3>Add Quick Link</h3>
<table>
<tr><td>Description</td><td><asp:TextBox id="txtDesc" runat="server" Columns="50" MaxLength="255" /></td></tr>
<tr><td>URL</td><td><asp:TextBox id="txtURL" runat="server" Columns="50" Text="http://" /></td></tr>
<tr><td></td><td><asp:Button id="cmdSave" runat="server" Text="Save" /> <asp:Button id="cmdCancel" runat="server" Text="Cancel" /></td></tr>
</table>
</form>
</body>
</html>
