<%@ Page language="c#" Codebehind="documents_checkin.aspx.cs" AutoEventWireup="false" Inherits="Intranet.documents_checkin" %>
<html>
<head><title>Check In Document</title></head>
<body>
<form id="Form1" method="post" enctype="multipart/form-data" runat="server">
<h3>Check In Document</h3>
<table>
<tr><td>Name</td><td><asp:Label id="txtDocumentName" runat="server" /></td></tr>
<tr><td>Group</td><td><asp:TextBox id="txtDocumentGroup" runat="server" Columns="40" ReadOnly="true" /></td></tr>
<tr><td>New version</td><td><input type="file" id="FileName" runat="server" /></td></tr>
</table>
<asp:Button id="cmdSave" runat="server" Text="Check In" /> <asp:Button id="cmdCancel" runat="server" Text="Cancel" />
</form>
</body>
</html>
