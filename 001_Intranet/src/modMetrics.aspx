<%@ Page language="c#" Codebehind="modMetrics.aspx.cs" AutoEventWireup="false" Inherits="Intranet.modMetrics" %>
<html>
<head><title>Metrics</title></head>
<body>
<form id="Form1" method="post" runat="server">
<table cellspacing="0" cellpadding="2" width="100%">
<asp:Literal id="litKPI" runat="server" />
</table>
</form>
</body>
</html>
