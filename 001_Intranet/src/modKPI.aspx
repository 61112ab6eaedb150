<%@ Page language="c#" Codebehind="modKPI.aspx.cs" AutoEventWireup="false" Inherits="Intranet.modKPI" %>
<html>
<head><title>Key Performance Indicators</title></head>
<body>
<form id="Form1" method="post" runat="server">
<asp:Literal id="litKPI" runat="server" />
</form>
</body>
</html>
