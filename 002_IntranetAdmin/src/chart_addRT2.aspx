<%@ Page language="c#" Codebehind="chart_addRT2.cs" AutoEventWireup="false" Inherits="IntranetAdmin.chart_addRT2" %>
<html>
<head><title>Chart Data Table</title></head>
<body>
<form id="Form1" method="post" runat="server">
<b>Table holding the chart's values</b><br>
<asp:ListBox id="lstTables" runat="server" Rows="10" /><br>
<asp:ImageButton id="cmdPrev" runat="server" AlternateText="&lt; Prev" /> <asp:ImageButton id="cmdNext" runat="server" AlternateText="Next &gt;" />
</form>
</body>
</html>
