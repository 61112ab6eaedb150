<%@ Page language="c#" Codebehind="content_forms_edit.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.content_forms_edit" %>
<html>
<head><title>Edit Document</title></head>
<body>
<form id="Form1" method="post" runat="server" enctype="multipart/form-data">
<h3>Edit Document</h3>
<table>
<tr><td>File</td><td><asp:Label id="lblSelectedFile" runat="server" /><br><input type="file" id="FileName" runat="server"></td></tr>
<tr><td>Name</td><td><asp:TextBox id="txtDocumentName" runat="server" Columns="50" MaxLength="255" /></td></tr>
<tr><td>Group</td><td><asp:TextBox id="txtDocumentGroup" runat="server" Columns="50" MaxLength="255" /></td></tr>
<tr><td valign="top">Description</td><td><asp:TextBox id="txtDocumentDesc" runat="server" TextMode="MultiLine" Rows="4" Columns="50" /></td></tr>
<tr><td></td><td><asp:Button id="cmdSave" runat="server" Text="Save" /> <asp:Button id="cmdCancel" runat="server" Text="Cancel" /></td></tr>
</table>
</form>
</body>
</html>
