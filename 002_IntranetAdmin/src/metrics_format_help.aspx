<%@ Page language="c#" Codebehind="metrics_format_help.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.metrics_format_help" %>
<html>
<head><title>Metric Table Format</title></head>
<body>
<form id="Form1" method="post" runat="server">
<b>The table chosen cannot be read as metric values.</b>
<p>A table holding metric values needs these columns: MetricID (a number that names the row), MetricDesc (a description)
and MetricValue (the value shown in the portal). Choose another table, or add these columns to it.</p>
<asp:Button id="Button1" runat="server" Text="Back to the tables" />
</form>
</body>
</html>
