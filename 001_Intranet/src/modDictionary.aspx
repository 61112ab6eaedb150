<%@ Page language="c#" Codebehind="modDictionary.aspx.cs" AutoEventWireup="false" Inherits="Intranet.modDictionary" %>
<html>
<body>
<form action="https://en.wiktionary.org/w/index.php" method="get" target="_blank">
Look up a word<br />
<input type="text" name="search" size="25" /> <input type="submit" value="Define" />
</form>
</body>
</html>
