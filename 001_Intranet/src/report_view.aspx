<%@ Page language="c#" Codebehind="report_view.aspx.cs" AutoEventWireup="false" Inherits="Intranet.report_view" %>
<html>
<head><title>Report</title></head>
<body>
<b>Report</b>
</body>
</html>
