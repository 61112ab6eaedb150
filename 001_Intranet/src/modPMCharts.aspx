<%@ Page language="c#" Codebehind="modPMCharts.aspx.cs" AutoEventWireup="false" Inherits="Intranet.modPMCharts" %>
<html>
<head><title>Project Charts</title></head>
<body>
<form id="Form1" method="post" runat="server">
<asp:Literal id="Charts" runat="server" />
</form>
</body>
</html>
