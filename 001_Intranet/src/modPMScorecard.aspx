<%@ Page language="c#" Codebehind="modPMScorecard.aspx.cs" AutoEventWireup="false" Inherits="Intranet.modPMScorecard" %>
<html>
<head><title>Project Scorecard</title></head>
<body>
<form id="Form1" method="post" runat="server">
Client <asp:DropDownList id="lstClient" runat="server" AutoPostBack="true" />
<table width="100%" cellspacing="0">
<asp:Literal id="litKPI" runat="server" />
</table>
</form>
</body>
</html>
