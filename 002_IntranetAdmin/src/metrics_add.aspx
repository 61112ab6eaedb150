<%@ Page language="c#" Codebehind="data_metrics_add.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.data_metrics_add" %>
<html>
<head><title>Add Metric</title></head>
<body>
<form id="Form1" method="post" runat="server">
<h3>Add Metric</h3>
<!-- #include file="metrics_design.inc" -->
<br><asp:Button id="cmdSave" runat="server" Text="Save" /> <asp:Button id="cmdCancel" runat="server" Text="Cancel" /> <asp:Button id="cmdNext" runat="server" Text="Database Value &gt;" />
</form>
</body>
</html>
