<%@ Page language="c#" Codebehind="kpi_format_help.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.kpi_format_help" %>
<html>
<head><title>KPI Table Format</title></head>
<body>
<form id="Form1" method="post" runat="server">
<b>The table chosen cannot be read as KPI values.</b>
<p>A table holding KPI values needs these columns: KPIID (a number that names the row), KPIDesc (a description)
and KPIValue (the current value, a number). Choose another table, or add these columns to it.</p>
<asp:Button id="Button1" runat="server" Text="Back to the tables" />
</form>
</body>
</html>
