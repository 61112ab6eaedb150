<%@ Page language="c#" Codebehind="system_maintenance.cs" AutoEventWireup="false" Inherits="Intranet.system_maintenance" %>
<html>
<head><title>Intranet</title></head>
<body>
<h2>System maintenance</h2>
<p>The intranet is being maintained. Please try again in a few minutes.</p>
</body>
</html>
