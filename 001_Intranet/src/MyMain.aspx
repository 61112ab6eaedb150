<%@ Page language="c#" Codebehind="MyMain.aspx.cs" AutoEventWireup="false" Inherits="Intranet.modMyMain" %>
<html>
<head><title>My Daily Summary</title>
<script src="/stubs/DateInput.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<b>Hello <asp:Label id="lblFName" runat="server" />, here is your summary for <asp:Label id="lblNow" runat="server" /></b>
<a href="dlgDailySummaryHelp.aspx" target="_blank">Help</a>
<table><tr><td><script><asp:Literal id="litDate" runat="server" /></script></td><td><input type="submit" value="Go"></td></tr></table>
<h4>Company Events</h4>
<table width="100%"><asp:Literal id="litEvents" runat="server" /></table>
<h4>My Appointments</h4>
<table width="100%"><asp:Literal id="litMyAppointments" runat="server" /></table>
<h4>My Tasks</h4>
<table width="100%"><asp:Literal id="litMyTasks" runat="server" /></table>
</form>
</body>
</html>
