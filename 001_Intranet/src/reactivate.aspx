<%@ Page language="c#" Codebehind="reactivate.cs" AutoEventWireup="false" Inherits="Intranet.reactivate" %>
<html>
<head><title>Intranet</title></head>
<body>
<form id="Form1" method="post" runat="server">
<h2><asp:Label id="CompanyName" runat="server" /></h2><asp:Label id="CompanyNameShdw" runat="server" style="display:none" />
<asp:Label id="CompanyTag" runat="server" />
<p>Your account needs to be reactivated.</p>
Activation code <asp:TextBox id="txtCode" runat="server" />
<asp:Button id="cmdActivate" runat="server" Text="Activate" />
<asp:Label id="lblError" runat="server" ForeColor="Red" Visible="false" />
</form>
</body>
</html>
