<%@ Page language="c#" Codebehind="report_custom_template.cs" AutoEventWireup="false" Inherits="Intranet.report_custom_template" %>
<html>
<head><title>Report</title>
<script src="/stubs/DateInput.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<asp:Literal id="litHeader" runat="server" />
<table width="100%">
<tr valign="top">
<td id="tdCriteria" runat="server" width="180"><table><asp:Literal id="litCriteria" runat="server" /></table></td>
<td id="tdCriteria2" runat="server" width="1"></td>
<td><asp:PlaceHolder id="PlaceHolder" runat="server" /></td>
</tr>
</table>
</form>
</body>
</html>
