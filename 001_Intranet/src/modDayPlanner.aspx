<%@ Page language="c#" Codebehind="modDayPlanner.aspx.cs" AutoEventWireup="false" Inherits="Intranet.modDayPlanner" %>
<html>
<head><title>My Day Planner</title>
<script>
var uid = '<%= HttpUtility.JavaScriptStringEncode(Request["UserID"] ?? "") %>';
// events.aspx is opened by the workspace (fr_main), the opener its script refreshes this module through
function newEvent() {
	var url = 'events.aspx?ID=' + encodeURIComponent(document.getElementById('selDate').value) + '&UserID=' + encodeURIComponent(uid);
	top.parent.fr_main.setTimeout("window.open('" + url.replace(/'/g, '%27') + "','','scrollbars=no,status=no,width=550,height=450');openDialog()", 0);
}
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<asp:Calendar id="myCalendar" runat="server" Width="100%" />
<input type="hidden" id="selDate" runat="server">
<b><asp:Label id="lblDateHeader" runat="server" /></b> &nbsp; <a href="javascript:newEvent()">New Appointment</a>
<asp:Literal id="litHours" runat="server" />
</form>
</body>
</html>
