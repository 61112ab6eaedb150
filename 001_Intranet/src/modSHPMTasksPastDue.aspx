<%@ Page language="c#" Codebehind="modSHPMTasksPastDue1.cs" AutoEventWireup="false" Inherits="Intranet.modSHPMTasksPastDue1" %>
<html>
<head><title>Tasks Past Due</title></head>
<body>
<form id="Form1" method="post" runat="server">
Client <asp:DropDownList id="lstClient" runat="server" AutoPostBack="true" />
<table width="100%" cellspacing="0">
<asp:Literal id="litKPI" runat="server" />
</table>
</form>
</body>
</html>
