<%@ Page language="c#" Codebehind="loginCH.aspx.cs" AutoEventWireup="false" Inherits="Intranet.loginCH" %>
<html>
<head><title>Intranet</title></head>
<body>
<form id="Form1" method="post" runat="server">
<table id="HeaderTable"><tr>
<td valign="<asp:Literal id="LogoAlign" runat="server" />"><asp:Literal id="imgLogo" runat="server" /></td>
<td><asp:Label id="CompanyNameShdw" runat="server" style="display:none" /><h2><asp:Label id="CompanyName" runat="server" /></h2>
<asp:Label id="CompanyTag" runat="server" /></td></tr></table>
<asp:Label id="lblUserName" runat="server" />
<table>
<tr><td>User ID</td><td><asp:TextBox id="txtUserID" runat="server" /></td></tr>
<tr><td>Password</td><td><asp:TextBox id="txtPassword" runat="server" TextMode="Password" /></td></tr>
<tr><td></td><td><asp:Button id="cmdLogin" runat="server" Text="Login" /></td></tr>
</table>
<asp:Label id="lblError" runat="server" ForeColor="Red" Text="Invalid User ID or Password!" />
</form>
</body>
</html>
