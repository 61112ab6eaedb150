<%@ Page language="c#" Codebehind="chart_addRT.cs" AutoEventWireup="false" Inherits="IntranetAdmin.chart_addRT" %>
<html>
<head><title>Chart Data Source</title></head>
<body>
<form id="Form1" method="post" runat="server">
<b>Database holding the chart's values</b>
<table>
<tr><td>Database type</td><td><asp:DropDownList id="DatabaseType" runat="server" AutoPostBack="True"><asp:ListItem>SQL Server</asp:ListItem><asp:ListItem>Access</asp:ListItem><asp:ListItem>Oracle</asp:ListItem></asp:DropDownList></td></tr>
<tr><td><asp:Label id="lblDBServer" runat="server" Text="Server Name" /></td><td><asp:TextBox id="txtServerName" runat="server" /></td></tr>
<tr><td><asp:Label id="lblDBName" runat="server" Text="Database Name" /></td><td><asp:TextBox id="txtDBName" runat="server" /></td></tr>
<tr><td><asp:Label id="lblUserID" runat="server" Text="User ID" /></td><td><asp:TextBox id="txtUserID" runat="server" /></td></tr>
<tr><td><asp:Label id="lblPassword" runat="server" Text="Password" /></td><td><asp:TextBox id="txtPassword" runat="server" TextMode="Password" /></td></tr>
</table>
<asp:Label id="lblError" runat="server" ForeColor="Red" /><br>
<asp:ImageButton id="cmdPrev" runat="server" AlternateText="&lt; Prev" /> <asp:ImageButton id="cmdNext" runat="server" AlternateText="Next &gt;" />
</form>
</body>
</html>
