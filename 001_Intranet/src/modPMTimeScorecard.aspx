<%@ Page language="c#" Codebehind="modPMTimeScorecard.aspx.cs" AutoEventWireup="false" Inherits="Intranet.modPMTimeScorecard" %>
<html>
<head><title>Project Time Scorecard</title></head>
<body>
<form id="Form1" method="post" runat="server">
Client <asp:DropDownList id="lstClient" runat="server" AutoPostBack="true" />
<table width="100%" cellspacing="0">
<asp:Literal id="litKPI" runat="server" />
</table>
</form>
</body>
</html>
