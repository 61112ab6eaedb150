<%@ Page language="c#" Codebehind="modCalendar.aspx.cs" AutoEventWireup="false" Inherits="Intranet.modCalendar" %>
<html>
<head><title>Company Calendar</title></head>
<body onload="document.getElementById('loading').style.display='none'">
<form id="Form1" method="post" runat="server">
<asp:Calendar id="Calendar1" runat="server" OnDayRender="Calendar1_DayRender" Width="100%" Font-Names="Verdana" Font-Size="XX-Small" />
</form>
</body>
</html>
