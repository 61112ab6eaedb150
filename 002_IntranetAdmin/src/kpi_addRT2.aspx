<%@ Page language="c#" Codebehind="kpi_addDB2.cs" AutoEventWireup="false" Inherits="IntranetAdmin.kpi_addDB2" %>
<html>
<head><title>KPI Data Table</title></head>
<body>
<form id="Form1" method="post" runat="server">
<b>Table holding the value of <asp:Label id="lblKPIName" runat="server" /></b><br>
<asp:ListBox id="lstTables" runat="server" Rows="10" /><br>
<asp:ImageButton id="cmdPrev" runat="server" AlternateText="&lt; Prev" /> <asp:ImageButton id="cmdNext" runat="server" AlternateText="Next &gt;" /> <asp:Button id="cmdCancel" runat="server" Text="Cancel" />
</form>
</body>
</html>
