<%@ Page language="c#" Codebehind="charts_edit.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.charts_edit" %>
<html>
<head><title>Edit Chart</title></head>
<body>
<form id="form5" method="post" runat="server">
<h3>Edit Chart</h3>
<!-- #include file="chart_design.inc" -->
<div id="divBarActive" style="display:none"><asp:CheckBox id="chkBarLineActive" runat="server" Text="Active" /></div>
<div id="divPieActive" style="display:none"><asp:CheckBox id="chkPieActive" runat="server" Text="Active" /></div>
<asp:Button id="cmdSave" runat="server" Text="Save" /> <asp:Button id="cmdCancel" runat="server" Text="Cancel" />
<script language="javascript"><asp:Literal id="litJSSetType" runat="server" />;<asp:Literal id="litJS" runat="server" /></script>
</form>
</body>
</html>
