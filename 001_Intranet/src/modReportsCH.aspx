<%@ Page language="c#" Codebehind="modReportsCH.aspx.cs" AutoEventWireup="false" Inherits="Intranet.modReportsCH" %>
<html>
<head><title>Reports</title></head>
<body>
<iframe src="modReports.aspx?userid=<%= Server.UrlEncode(Request["userid"] ?? "") %>" width="100%" height="100%" frameborder="0"></iframe>
</body>
</html>
