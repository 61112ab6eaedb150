<%@ Page language="c#" Codebehind="modPMMyTaskCalendar.aspx.cs" AutoEventWireup="false" Inherits="Intranet.modPMMyTaskCalendar" %>
<html>
<head><title>Project Task Calendar</title>
<script>
function ddrivetip(text){
	var t = document.getElementById('tip');
	t.innerHTML = text;
	t.style.display = '';
}
function hideddrivetip(){
	document.getElementById('tip').style.display = 'none';
}
</script>
</head>
<body>
<div id="tip" style="display:none;position:absolute;right:5px;top:5px;background:lightyellow;border:1px solid black;font-size:11px;z-index:5"></div>
<form id="Form1" method="post" runat="server">
<input type="hidden" id="hdnType" runat="server">
<table id="tblAssigned" runat="server"><tr><td>Owner</td><td><asp:DropDownList id="lstOwner" runat="server" AutoPostBack="true" /></td></tr></table>
<asp:Calendar id="Calendar1" runat="server" Width="100%" OnDayRender="Calendar1_DayRender" />
</form>
<script>document.getElementById('loading').style.display = 'none';</script>
</body>
</html>
