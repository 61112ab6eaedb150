<%@ Page language="c#" Codebehind="kpi_addRT.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.kpi_addRT" %>
<html>
<head><title>KPI Data Source</title></head>
<body>
<form id="Form1" method="post" runat="server">
<b>Database holding the KPI's value</b>
<table>
<tr><td>Database type</td><td><asp:DropDownList id="DatabaseType" runat="server" AutoPostBack="True"><asp:ListItem>SQL Server</asp:ListItem><asp:ListItem>Access</asp:ListItem><asp:ListItem>Oracle</asp:ListItem></asp:DropDownList></td></tr>
<tr><td><asp:Label id="lblDBServer" runat="server" Text="Server Name" /></td><td><asp:TextBox id="txtServerName" runat="server" /></td></tr>
<tr><td><asp:Label id="lblDBName" runat="server" Text="Database Name" /></td><td><asp:TextBox id="txtDBName" runat="server" /></td></tr>
<tr><td>User ID</td><td><asp:TextBox id="txtUserID" runat="server" /></td></tr>
<tr><td>Password</td><td><asp:TextBox id="txtPassword" runat="server" /></td></tr>
</table>
<asp:Label id="lblError" runat="server" ForeColor="Red" /><br>
<asp:ImageButton id="cmdPrev" runat="server" AlternateText="&lt; Prev" /> <asp:ImageButton id="cmdNext" runat="server" AlternateText="Next &gt;" /> <asp:Button id="cmdCancel" runat="server" Text="Cancel" />
</form>
</body>
</html>
