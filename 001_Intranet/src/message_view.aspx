<%@ Page language="c#" Codebehind="message_view.aspx.cs" AutoEventWireup="false" Inherits="Intranet.message_view" %>
<html>
<head><title>Bulletin Board Message</title></head>
<body>
<form id="Form1" method="post" runat="server">
<table>
<tr><td>From</td><td><asp:Label id="lblName" runat="server" /></td></tr>
<tr><td>Posted</td><td><asp:Label id="lblPostDate" runat="server" /></td></tr>
<tr><td>Subject</td><td><b><asp:Label id="lblSubject" runat="server" /></b></td></tr>
<tr><td valign="top">Message</td><td><asp:Label id="lblMessage" runat="server" /></td></tr>
<tr><td></td><td><asp:Button id="cmdOK" runat="server" Text="OK" /> <asp:Button id="cmdDelete" runat="server" Text="Delete" /></td></tr>
</table>
</form>
</body>
</html>
