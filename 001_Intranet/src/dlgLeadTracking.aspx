<%@ Page language="c#" Codebehind="dlgLeadTracking.aspx.cs" AutoEventWireup="false" Inherits="Intranet.dlgLeadTracking" %>
<html>
<head><title>Lead</title></head>
<body>
<form id="Form1" method="post" runat="server">
<h3 id="headertext" runat="server"></h3>
<table>
<tr><td>First name</td><td><asp:TextBox id="txtFName" runat="server" /></td><td>Last name</td><td><asp:TextBox id="txtLName" runat="server" /></td></tr>
<tr><td>Company</td><td><asp:TextBox id="txtCompany" runat="server" /></td><td>Title</td><td><asp:TextBox id="txtTitle" runat="server" /></td></tr>
<tr><td>Status</td><td><asp:TextBox id="txtStatus" runat="server" /></td><td>Email</td><td><asp:TextBox id="txtEmail" runat="server" /></td></tr>
<tr><td>Address</td><td colspan="3"><asp:TextBox id="txtAddress" runat="server" Columns="50" /></td></tr>
<tr><td>City</td><td><asp:TextBox id="txtCity" runat="server" /></td><td>State / Zip</td><td><asp:TextBox id="txtState" runat="server" Columns="4" /> <asp:TextBox id="txtZip" runat="server" Columns="8" /></td></tr>
<tr><td>Phone</td><td><asp:TextBox id="txtPhone" runat="server" /></td><td>Mobile</td><td><asp:TextBox id="txtCell" runat="server" /></td></tr>
<tr><td>Notes</td><td colspan="3"><asp:TextBox id="txtNotes" runat="server" TextMode="MultiLine" Rows="3" Columns="50" /></td></tr>
</table>
<asp:Button id="cmdSave" runat="server" Text="Save" /> <asp:Button id="cmdDelete" runat="server" Text="Delete" /> <asp:Button id="cmdImport" runat="server" Text="Import" />
</form>
</body>
</html>
