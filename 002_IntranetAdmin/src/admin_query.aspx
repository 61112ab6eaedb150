<%@ Page language="c#" Codebehind="admin_query.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.admin_query" %>
<html>
<head><title>SQL</title></head>
<body>
<form id="Form1" method="post" runat="server">
<asp:TextBox id="txtSQL" runat="server" TextMode="MultiLine" Rows="6" Columns="80" />
<br><asp:Button id="cmdAdd" runat="server" Text="Run" />
<asp:TextBox id="txtResults" runat="server" ReadOnly="true" />
<asp:DataGrid id="dg" runat="server" AutoGenerateColumns="true" Visible="false" />
</form>
</body>
</html>
