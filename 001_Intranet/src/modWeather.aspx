<%@ Page language="c#" Codebehind="modWeather.cs" AutoEventWireup="false" Inherits="Intranet.modWeather" %>
<html>
<head></head>
<body>
</body>
</html>
