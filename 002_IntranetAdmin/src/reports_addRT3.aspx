<%@ Page language="c#" Codebehind="reports_addRT3.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.reports_addRT3" %>
<html>
<head><title>Build a Report: Fields</title>
<script>
// the tooltip of field n, entered in reports_tooltips.aspx, which writes it back into tip<n>
function openWin(n) {
	window.open('reports_tooltips.aspx?n=' + n, 'tip', 'width=350,height=200');
}
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3>Build a Report: <asp:Label id="lblName" runat="server" /></h3>
<div id="divSetup" runat="server">
<table>
<tr><th>Include</th><th>Field</th><th>Label</th><th>Tooltip</th><th>Total</th><th>Criteria</th><th>Type</th></tr>
<asp:Literal id="litTbl" runat="server" />
</table>
<input type="hidden" id="hdnFieldCount" runat="server">
<asp:ImageButton id="cmdPrev" runat="server" AlternateText="&lt; Prev" /> <asp:ImageButton id="cmdNext" runat="server" AlternateText="Next &gt;" />
</div>
<div id="divPreview" runat="server" style="display:none">
<iframe name="f" width="100%" height="400" frameborder="0"></iframe><br>
<asp:ImageButton id="cmdBack" runat="server" AlternateText="&lt; Back" /> <asp:ImageButton id="cmdPreview" runat="server" AlternateText="Finish" />
</div>
<script><asp:Literal id="litJSFrame" runat="server" /></script>
</form>
</body>
</html>
