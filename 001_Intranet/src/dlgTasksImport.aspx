<%@ Page language="c#" Codebehind="dlgTasksImport.aspx.cs" AutoEventWireup="false" Inherits="Intranet.dlgTasksImport" %>
<html>
<head><title>Import</title></head>
<body>
<form id="Form1" method="post" runat="server">
<h3>Import</h3>
<input type="button" value="Close" onclick="window.close()">
</form>
</body>
</html>
