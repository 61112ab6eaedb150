<%@ Page language="c#" Codebehind="dlgReports.aspx.cs" AutoEventWireup="false" Inherits="Intranet.dlgReports" %>
<html>
<head><title>Reports</title></head>
<body>
<form id="frm" method="post" runat="server">
<b>Reports shown in the module</b>
<table cellspacing="0" cellpadding="2" width="100%">
<asp:Literal id="litReports" runat="server" />
</table>
<asp:Literal id="litReportCount" runat="server" />
<asp:Label id="lblRepCount" runat="server" style="display:none" />
<asp:Button id="cmdSave" runat="server" Text="Save" /> <input type="button" value="Cancel" onclick="window.close()">
</form>
</body>
</html>
