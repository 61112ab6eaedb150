<%@ Page language="c#" Codebehind="chart_add2.cs" AutoEventWireup="false" Inherits="IntranetAdmin.chart_add2" %>
<html>
<head><title>Add Chart</title></head>
<body>
<form id="form5" method="post" runat="server">
<h3>Add Chart</h3>
<!-- #include file="chart_design.inc" -->
<asp:Button id="cmdSave" runat="server" Text="Save" />
<script language="javascript"><asp:Literal id="litJSSetType" runat="server" />;<asp:Literal id="litJS" runat="server" /></script>
</form>
</body>
</html>
