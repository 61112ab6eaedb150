<%@ Page language="c#" Codebehind="modForms.aspx.cs" AutoEventWireup="false" Inherits="Intranet.modForms" %>
<html>
<head><title>Company Forms</title></head>
<body>
<form id="Form1" method="post" runat="server">
<table width="100%" cellspacing="0" cellpadding="2"><asp:Literal id="litForms" runat="server" /></table>
</form>
</body>
</html>
