<%@ Page language="c#" Codebehind="data_metrics_edit.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.data_metrics_edit" %>
<html>
<head><title>Edit Metric</title></head>
<body>
<form id="Form1" method="post" runat="server">
<h3>Edit Metric</h3>
<!-- #include file="metrics_design.inc" -->
<asp:CheckBox id="chkActive" runat="server" Text="Active" />
<br><asp:Button id="cmdSave" runat="server" Text="Save" /> <asp:Button id="cmdCancel" runat="server" Text="Cancel" /> <asp:Button id="cmdNext" runat="server" Text="Database Value &gt;" />
</form>
</body>
</html>
