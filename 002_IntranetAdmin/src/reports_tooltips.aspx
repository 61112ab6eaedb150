<%@ Page language="c#" Codebehind="reports_tooltips.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.reports_tooltips" %>
<html>
<head><title>Field Tooltip</title>
<script>
// n: the field of reports_addRT3 (openWin(n)) whose tip<n> this fills
var n = (location.search.match(/[?&]n=(\d+)/) || [0, ''])[1];
function load() { document.getElementById('tip').value = opener.document.forms[0]['tip' + n].value; }
function save() { opener.document.forms[0]['tip' + n].value = document.getElementById('tip').value; window.close(); }
</script>
</head>
<body onload="load()">
<b>Tooltip</b><br>
<textarea id="tip" rows="5" cols="40"></textarea><br>
<input type="button" value="OK" onclick="save()"> <input type="button" value="Cancel" onclick="window.close()">
</body>
</html>
