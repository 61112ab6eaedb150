<%@ Page language="c#" Codebehind="quicklinks_edit.cs.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.content_quicklinks_edit" %>
<html>
<head><title>Edit Quick Link</title></head>
<body>
<form id="Form1" method="post" runat="server">
<h3>Edit Quick Link</h3>
<table>
<tr><td>Description</td><td><asp:TextBox id="txtDesc" runat="server" Columns="50" MaxLength="255" /></td></tr>
<tr><td>URL</td><td><asp:TextBox id="txtURL" runat="server" Columns="50" Text="http://" /></td></tr>
<tr><td></td><td><asp:Button id="cmdSave" runat="server" Text="Save" /> <asp:Button id="cmdCancel" runat="server" Text="Cancel" /></td></tr>
</table>
</form>
</body>
</html>
