<%@ Page language="c#" Codebehind="OpenFile.aspx.cs" AutoEventWireup="false" Inherits="IntranetOnlineAdmin.OpenFile" %>
<html>
<head><title>Upload a picture</title>
<script>
function whatFile(){window.close()}
</script>
</head>
<body>
<form id="Form1" method="post" enctype="multipart/form-data" runat="server">
<input type="file" id="fileName" runat="server" />
<asp:Button id="cmdSave" runat="server" Text="Upload" OnClientClick="document.Form1.action='OpenFile.aspx?fn=upload'" />
</form>
</body>
</html>
