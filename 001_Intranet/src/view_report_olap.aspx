<%@ Page language="c#" Codebehind="view_report_olap.aspx.cs" AutoEventWireup="false" Inherits="Intranet.view_report_olap" %>
<html>
<head><title>OLAP Report</title>
<script>
// shows the chosen saved view (its layout in the pivot table, its name, description and public flag)
function ChangeView() {
	var f = document.forms['frmOLAP'], i = f.Views.selectedIndex;
	if (i < 0) return;
	Pivot.XMLData = f.Views.value;
	f.OrigViewName.value = f.NewViewName.value = f.Views.options[i].text;
	f.ViewDesc.value = f['Desc' + i].value;
	f.Public.checked = f['PublicView' + i].value == 'Y';
}
function SaveView() {
	var f = document.forms['frmOLAP'];
	f.Action.value = 'Save';
	f.Presentation.value = Pivot.XMLData || '';
	f.submit();
}
function DeleteView() {
	var f = document.forms['frmOLAP'];
	if (f.Views.selectedIndex < 0) return;
	f.Action.value = 'Delete';
	f.ViewToDelete.value = f.Views.options[f.Views.selectedIndex].text;
	f.submit();
}
</script>
</head>
<body>
<b><asp:Label id="lblUserName" runat="server" /></b><br>
<b><asp:Label id="lblReportName" runat="server" /></b> - <asp:Label id="lblPrintDate" runat="server" />
<form name="frmOLAP" id="frmOLAP" method="post" action="view_report_olap.aspx">
<input type="hidden" name="ReportID" value="<%= Server.HtmlEncode(Request["ReportID"] ?? "") %>">
<input type="hidden" name="UserID" value="<%= Server.HtmlEncode(Request["UserID"] ?? "") %>">
<input type="hidden" name="Action"><input type="hidden" name="Presentation"><input type="hidden" name="OrigViewName"><input type="hidden" name="ViewToDelete">
View: <asp:Literal id="litViewsSelect" runat="server" />
<asp:Literal id="litViewsInfo" runat="server" /><br>
Name <input type="text" name="NewViewName"> Description <input type="text" name="ViewDesc">
<input type="checkbox" name="Public" value="true"> Public
<input type="button" value="Save View" onclick="SaveView()"> <input type="button" value="Delete View" onclick="DeleteView()">
</form>
<object id="Pivot" classid="clsid:0002E55A-0000-0000-C000-000000000046" width="100%" height="450"></object>
<script>
try {
<asp:Literal id="litOLAPConnection" runat="server" />;
<asp:Literal id="litOLAPDataSource" runat="server" />;
<asp:Literal id="litOLAPDataMember" runat="server" />;
} catch (e) {}
try {
<asp:Literal id="litOLAPConnection2" runat="server" />;
<asp:Literal id="litOLAPXMLData" runat="server" />;
} catch (e) {}
</script>
</body>
</html>
