<%@ Page language="c#" Codebehind="dlgContacts.aspx.cs" AutoEventWireup="false" Inherits="Intranet.dlgContacts" %>
<html>
<head><title>Contacts</title></head>
<body>
<form id="Form1" method="post" runat="server">
<h3 id="headertext" runat="server"></h3>
<table>
<tr><td>First Name</td><td><asp:TextBox id="txtFName" runat="server" /></td></tr>
<tr><td>Last Name</td><td><asp:TextBox id="txtLName" runat="server" /></td></tr>
<tr><td>Address</td><td><asp:TextBox id="txtAddress" runat="server" Columns="40" /></td></tr>
<tr><td>City</td><td><asp:TextBox id="txtCity" runat="server" /></td></tr>
<tr><td>State</td><td><asp:TextBox id="txtState" runat="server" Columns="5" /></td></tr>
<tr><td>Zip</td><td><asp:TextBox id="txtZip" runat="server" Columns="10" /></td></tr>
<tr><td>Phone</td><td><asp:TextBox id="txtPhone" runat="server" /></td></tr>
<tr><td>Mobile</td><td><asp:TextBox id="txtCell" runat="server" /></td></tr>
<tr><td>Email</td><td><asp:TextBox id="txtEmail" runat="server" Columns="40" /></td></tr>
<tr><td>Notes</td><td><asp:TextBox id="txtNotes" runat="server" TextMode="MultiLine" Rows="4" Columns="40" /></td></tr>
</table>
<asp:Button id="cmdSave" runat="server" Text="Save" />
<asp:Button id="cmdDelete" runat="server" Text="Delete" />
</form>
</body>
</html>
