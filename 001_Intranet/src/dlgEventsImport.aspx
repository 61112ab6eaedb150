<%@ Page language="c#" Codebehind="dlgEventsImport.aspx.cs" AutoEventWireup="false" Inherits="Intranet.dlgEventsImport" %>
<html>
<head><title>Import</title></head>
<body>
<form id="Form1" method="post" runat="server">
<h3>Import</h3>
<input type="button" value="Close" onclick="window.close()">
</form>
</body>
</html>
