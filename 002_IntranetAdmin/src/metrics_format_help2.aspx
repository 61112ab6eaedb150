<%@ Page language="c#" Codebehind="metrics_format_help2.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.metrics_format_help2" %>
<html>
<head><title>Metric Values</title></head>
<body>
<b>Metric values</b>
<p>A metric shows a value under its group in the portal's Metrics module. Type the value itself (e.g. 98.5 or 1,250),
or read it from a database: the wizard asks for the database, then a table with the columns MetricID, MetricDesc and
MetricValue, then the row whose MetricValue the module shows each time it opens. The type (Number, Percent, Currency)
is shown beside the value.</p>
<input type="button" value="Close" onclick="window.close()">
</body>
</html>
