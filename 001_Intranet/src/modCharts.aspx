<%@ Page language="c#" Codebehind="modCharts.aspx.cs" AutoEventWireup="false" Inherits="Intranet.modCharts" %>
<html>
<head><title>Charts</title></head>
<body>
<form id="Form1" method="post" runat="server">
<asp:Literal id="Charts" runat="server" />
</form>
</body>
</html>
