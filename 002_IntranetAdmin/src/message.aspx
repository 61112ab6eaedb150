<%@ Page language="c#" Codebehind="saved.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.saved" %>
<html>
<head><title>Message</title></head>
<body>
<form id="Form1" method="post" runat="server">
<asp:Image id="imgOK" runat="server" Visible="false" AlternateText="OK" />
<asp:Image id="imgErr" runat="server" Visible="false" AlternateText="Error" />
<asp:Label id="lblMsg" runat="server" />
<br><asp:Button id="cmdClose" runat="server" Text="Close" />
</form>
</body>
</html>
