<%@ Page language="c#" Codebehind="modSHPMTasksNearDue1.cs" AutoEventWireup="false" Inherits="Intranet.modSHPMTasksNearDue1" %>
<html>
<head><title>Tasks Nearing Due Date</title></head>
<body>
<form id="Form1" method="post" runat="server">
Client <asp:DropDownList id="lstClient" runat="server" AutoPostBack="true" />
<table width="100%" cellspacing="0">
<asp:Literal id="litKPI" runat="server" />
</table>
</form>
</body>
</html>
