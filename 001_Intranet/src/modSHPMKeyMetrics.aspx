<%@ Page language="c#" Codebehind="modSHPMKeyMetrics1.aspx.cs" AutoEventWireup="false" Inherits="Intranet.modSHPMKeyMetrics1" %>
<html>
<head><title>Project Key Metrics</title></head>
<body>
<form id="Form1" method="post" runat="server">
Client <asp:DropDownList id="lstClient" runat="server" AutoPostBack="true" /> Project <asp:DropDownList id="lstProject" runat="server" />
<table>
<tr><td>Client</td><td><asp:Label id="lblClientName" runat="server" /></td></tr>
<tr><td>Total tasks</td><td><asp:Label id="lblTotalTasks" runat="server" /></td></tr>
<tr><td>Completed</td><td><asp:Label id="lblCompleted" runat="server" /></td></tr>
<tr><td>Completed on time</td><td><asp:Label id="lblOnTime" runat="server" /></td></tr>
<tr><td>Nearing due</td><td><asp:Label id="lblNearingDue" runat="server" /></td></tr>
<tr><td>Past due</td><td><asp:Label id="lblPastDue" runat="server" /></td></tr>
<tr><td>Late</td><td><asp:Label id="lblLate" runat="server" /></td></tr>
</table>
<table width="100%" cellspacing="0">
<asp:Literal id="litKPI" runat="server" />
</table>
</form>
</body>
</html>
