<%@ Page language="c#" Codebehind="dlgDailySummaryHelp.aspx.cs" AutoEventWireup="false" Inherits="Intranet.dlgDailySummaryHelp" %>
<html>
<head><title>Daily Summary Help</title></head>
<body>
<h3>My Daily Summary</h3>
<p>The daily summary shows, for one day, the company events of the company calendar, your appointments from your
day planner and your open tasks. Pick another date and press Go to see that day.</p>
<input type="button" value="Close" onclick="window.close()">
</body>
</html>
