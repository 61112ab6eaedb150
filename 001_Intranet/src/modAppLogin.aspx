<%@ Page language="c#" Codebehind="modAppLogin.aspx.cs" AutoEventWireup="false" Inherits="Intranet.modAppLogin" %>
<html>
<head>
<script>
function go(page){var m=/[?&]userid=([^&]*)/i.exec(location.search);window.open(page+'?userid='+(m?m[1]:''));return false;}
</script>
</head>
<body>
<b>Applications</b>
<ul>
<li><a href="#" onclick="return go('/IntranetApps/RequestWorkflow/default.aspx')">Request Workflow</a></li>
<li><a href="#" onclick="return go('/IntranetApps/RequestWorkflow/defaultSHWF.aspx')">Requests and Projects</a></li>
</ul>
</body>
</html>
