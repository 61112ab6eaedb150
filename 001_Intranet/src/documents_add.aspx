<%@ Page language="c#" Codebehind="documents_add.aspx.cs" AutoEventWireup="false" Inherits="Intranet.documents_add" %>
<html>
<head><title>Add Document</title></head>
<body>
<form id="Form1" method="post" enctype="multipart/form-data" runat="server">
<h3>Add Document</h3>
<table>
<tr><td>Name</td><td><asp:TextBox id="txtDocumentName" runat="server" Columns="40" /></td></tr>
<tr><td>Group</td><td><asp:TextBox id="txtDocumentGroup" runat="server" Columns="40" /></td></tr>
<tr><td>Description</td><td><asp:TextBox id="txtDocumentDesc" runat="server" TextMode="MultiLine" Rows="3" Columns="40" /></td></tr>
<tr><td>File</td><td><input type="file" id="FileName" runat="server" /></td></tr>
</table>
<asp:Button id="cmdSave" runat="server" Text="Save" /> <asp:Button id="cmdCancel" runat="server" Text="Cancel" />
</form>
</body>
</html>
