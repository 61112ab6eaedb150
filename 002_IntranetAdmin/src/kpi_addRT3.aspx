<%@ Page language="c#" Codebehind="kpi_addDB3.cs" AutoEventWireup="false" Inherits="IntranetAdmin.kpi_addDB3" %>
<html>
<head><title>KPI Data Row</title></head>
<body>
<form id="Form1" method="post" runat="server">
<b>Row holding the value of <asp:Label id="lblKPIName" runat="server" /></b>
<asp:Literal id="Favorites" runat="server" />
<input type="text" id="hdnRowID" runat="server" style="display:none">
<asp:ImageButton id="cmdPrev" runat="server" AlternateText="&lt; Prev" /> <asp:ImageButton id="cmdNext" runat="server" AlternateText="Next &gt;" /> <asp:Button id="cmdCancel" runat="server" Text="Cancel" />
</form>
</body>
</html>
