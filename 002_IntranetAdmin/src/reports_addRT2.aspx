<%@ Page language="c#" Codebehind="reports_addRT2.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.reports_addRT2" %>
<html>
<head><title>Build a Report: Source</title>
<script src="/stubs/editor.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3>Build a Report: <asp:Label id="lblName" runat="server" /></h3>
<b>Report header</b><br>
<script><asp:Literal id="litRTBNotes" runat="server" /></script>
<asp:TextBox id="txtHeader" runat="server" Visible="False" />
<table>
<tr><td><asp:RadioButton id="rdTable" runat="server" GroupName="source" Checked="True" Text="Table" />
<asp:RadioButton id="rdStoredProc" runat="server" GroupName="source" Text="Stored procedure" />
<asp:RadioButton id="rdQuery" runat="server" GroupName="source" Text="SQL query" /></td></tr>
<tr id="rwTables" runat="server"><td><asp:ListBox id="lstTables" runat="server" Rows="8" /></td></tr>
<tr id="rwStoredProcs" runat="server" style="display:none"><td><asp:ListBox id="lstStoredProcs" runat="server" Rows="8" /></td></tr>
<tr id="rwSQL" runat="server" style="display:none"><td><asp:TextBox id="txtSQlQuery" runat="server" TextMode="MultiLine" Rows="6" Columns="60" /></td></tr>
</table>
<asp:ImageButton id="cmdPrev" runat="server" AlternateText="&lt; Prev" /> <asp:ImageButton id="cmdNext" runat="server" AlternateText="Next &gt;" />
</form>
</body>
</html>
