<%@ Page language="c#" Codebehind="modSmCalendar.aspx.cs" AutoEventWireup="false" Inherits="Intranet.modSmCalendar" %>
<html>
<head><title>Calendar</title>
<script>
function drawCalendar(){
	var m = document.getElementById('selMonth').selectedIndex, y = parseInt(document.getElementById('selYear').value, 10);
	var first = new Date(y, m, 1).getDay(), days = new Date(y, m + 1, 0).getDate(), today = new Date();
	var html = '<table style="font-family:verdana;font-size:10px" width="100%"><tr><th>S</th><th>M</th><th>T</th><th>W</th><th>T</th><th>F</th><th>S</th></tr><tr>';
	for (var i = 0; i < first; i++) html += '<td></td>';
	for (var d = 1; d <= days; d++) {
		var isToday = d == today.getDate() && m == today.getMonth() && y == today.getFullYear();
		html += '<td align=center>' + (isToday ? '<b>' + d + '</b>' : d) + '</td>';
		if ((first + d) % 7 == 0) html += '</tr><tr>';
	}
	document.getElementById('cal').innerHTML = html + '</tr></table>';
}
</script>
</head>
<body onload="document.getElementById('selMonth').selectedIndex=new Date().getMonth();drawCalendar()">
<form id="Form1" method="post" runat="server">
<select id="selMonth" onchange="drawCalendar()"><option>January<option>February<option>March<option>April<option>May<option>June<option>July<option>August<option>September<option>October<option>November<option>December</select>
<select id="selYear" runat="server" onchange="drawCalendar()"></select>
<div id="cal"></div>
</form>
</body>
</html>
