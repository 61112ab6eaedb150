<%@ Page language="c#" Codebehind="kpi_edit.cs" AutoEventWireup="false" Inherits="IntranetAdmin.kpi_edit" %>
<html>
<head><title>Edit KPI</title></head>
<body>
<form id="Form1" method="post" runat="server">
<h3>Edit KPI</h3>
<!-- #include file="kpi_design.inc" -->
<br><asp:CheckBox id="chkActive" runat="server" Text="Active" />
<br><asp:Button id="cmdSave" runat="server" Text="Save" /> <asp:Button id="cmdCancel" runat="server" Text="Cancel" /> <asp:Button id="cmdNext" runat="server" Text="Database Value &gt;" />
<script language="javascript"><asp:Literal id="litJS" runat="server" /></script>
</form>
</body>
</html>
