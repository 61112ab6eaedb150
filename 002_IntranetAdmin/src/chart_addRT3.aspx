<%@ Page language="c#" Codebehind="chart_addRT3.cs" AutoEventWireup="false" Inherits="IntranetAdmin.chart_addRT3" %>
<html>
<head><title>Chart Data Rows</title></head>
<body>
<form id="Form1" method="post" runat="server">
<b>Charts in this table</b>
<asp:Literal id="Favorites" runat="server" />
ChartID of the rows to draw <asp:TextBox id="txtQID" runat="server" Columns="6" /><br>
<asp:ImageButton id="cmdPrev" runat="server" AlternateText="&lt; Prev" /> <asp:ImageButton id="cmdNext" runat="server" AlternateText="Next &gt;" />
</form>
</body>
</html>
