<%@ Page language="c#" Codebehind="kpi_add2.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.kpi_add2" %>
<html>
<head><title>Add KPI</title></head>
<body>
<form id="Form1" method="post" runat="server">
<h3>Add KPI</h3>
<!-- #include file="kpi_design.inc" -->
<br><asp:Button id="cmdSave" runat="server" Text="Save" /> <asp:Button id="cmdCancel" runat="server" Text="Cancel" /> <asp:Button id="cmdNext" runat="server" Text="Database Value &gt;" />
<script language="javascript"><asp:Literal id="litJS" runat="server" /></script>
</form>
</body>
</html>
