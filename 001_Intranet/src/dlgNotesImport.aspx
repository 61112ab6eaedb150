<%@ Page language="c#" Codebehind="dlgNotesImport.aspx.cs" AutoEventWireup="false" Inherits="Intranet.dlgNotesImport" %>
<html>
<head><title>Import</title></head>
<body>
<form id="Form1" method="post" runat="server">
<h3>Import</h3>
<input type="button" value="Close" onclick="window.close()">
</form>
</body>
</html>
