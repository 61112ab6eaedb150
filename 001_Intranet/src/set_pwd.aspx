<%@ Page language="c#" Codebehind="set_pwd.cs" AutoEventWireup="false" Inherits="Intranet.set_pwd" %>
<html>
<head><title>Intranet</title></head>
<body>
<form id="Form1" method="post" runat="server">
<table id="HeaderTable"><tr>
<td valign="<asp:Literal id="LogoAlign" runat="server" />"><asp:Literal id="imgLogo" runat="server" /></td>
<td><asp:Label id="CompanyNameShdw" runat="server" style="display:none" /><h2><asp:Label id="CompanyName" runat="server" /></h2>
<asp:Label id="CompanyTag" runat="server" /></td></tr></table>
<asp:Label id="lblUserName" runat="server" />
<asp:Label id="Label4" runat="server" Text="This is your first login: choose your password." />
<asp:TextBox id="txtUserID" runat="server" Visible="false" />
<table>
<tr><td>New password</td><td><asp:TextBox id="txtPassword" runat="server" TextMode="Password" /></td></tr>
<tr><td></td><td><asp:Button id="cmdSavePWD" runat="server" Text="Save" /></td></tr>
</table>
<asp:Label id="lblError" runat="server" Visible="false" />
</form>
</body>
</html>
