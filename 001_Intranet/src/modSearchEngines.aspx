<%@ Page language="c#" Codebehind="modSearchEngines.aspx.cs" AutoEventWireup="false" Inherits="Intranet.modSearchEngines" %>
<html>
<body>
<form action="https://www.google.com/search" method="get" target="_blank">Google<br /><input type="text" name="q" size="25" /> <input type="submit" value="Search" /></form>
<form action="https://www.bing.com/search" method="get" target="_blank">Bing<br /><input type="text" name="q" size="25" /> <input type="submit" value="Search" /></form>
<form action="https://duckduckgo.com/" method="get" target="_blank">DuckDuckGo<br /><input type="text" name="q" size="25" /> <input type="submit" value="Search" /></form>
</body>
</html>
