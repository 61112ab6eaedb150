<%@ Page language="c#" Codebehind="dlgSHWorkFlowEditRequest.aspx.cs" AutoEventWireup="false" Inherits="IntranetApps.RequestWorkflow.dlgSHWorkFlowEditRequestb" %>
<html>
<head><title>Edit Request</title>
<script src="/stubs/DateInput.js"></script>
<script src="/stubs/editor.js"></script>
<script>
function showTab(t) {
	var tabs = ['Details', 'Notes', 'History', 'Attachments', 'Time', 'Dates'];
	for (var i = 0; i < tabs.length; i++) document.getElementById('tab' + tabs[i]).style.display = (tabs[i] == t ? '' : 'none');
	document.getElementById('hdnTab').value = t;
}
function setTabAttachments() { showTab('Attachments'); }
function setTime() { showTab('Time'); }
function clearDate(n) {
	var f = document.Form1, d = 'datelabel_' + n;
	f[d + '_Month_ID'].selectedIndex = -1; f[d + '_Day_ID'].selectedIndex = -1; f[d + '_Year_ID'].value = ''; f[d].value = '';
}
function confirmDeleteAttachment(id) {
	if (confirm('Delete this attachment?'))
		location.href = 'dlgSHWorkflowEditRequest.aspx?fn=deleteAttachment&hdnTab=Attachments&delID=' + id + '&id=<%= HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(Request["id"] + "")) %>&userid=<%= HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(Request["userid"] + "")) %>';
}
</script>
</head>
<body>
<form id="Form1" method="post" enctype="multipart/form-data" runat="server">
<input type="hidden" id="hdnTab" runat="server">
<span style="display:none"><asp:Label id="hdnOrigStatus" runat="server" /><asp:Label id="hdnOrigAssignee" runat="server" /><asp:Label id="hdnRequestorEmail" runat="server" /></span>
<a href="" onclick="showTab('Details');return false">Details</a> | <a href="" onclick="showTab('Notes');return false">Notes</a> |
<a href="" onclick="showTab('History');return false">History</a> | <a href="" onclick="showTab('Attachments');return false">Attachments</a> |
<a href="" onclick="showTab('Time');return false">Time</a> | <a href="" onclick="showTab('Dates');return false">Important Dates</a>
<div id="tabDetails">
<table>
<tr><td>Request ID</td><td><asp:Label id="lblRequestID" runat="server" /></td></tr>
<tr><td>Project</td><td><asp:DropDownList id="lstProject" runat="server" /></td></tr>
<tr><td>Request Type</td><td><asp:DropDownList id="lstRequestType" runat="server" /></td></tr>
<tr><td>Requestor</td><td><asp:Label id="lblRequestor" runat="server" /></td></tr>
<tr><td>Request Date</td><td><asp:Label id="lblRequestDate" runat="server" /></td></tr>
<tr><td>Department</td><td><asp:DropDownList id="lstDepartment" runat="server" /></td></tr>
<tr><td>Assigned To</td><td><asp:DropDownList id="lstAssignedTo" runat="server" /></td></tr>
<tr><td>Priority</td><td><asp:DropDownList id="lstPriority" runat="server">
<asp:ListItem>High</asp:ListItem><asp:ListItem>Medium</asp:ListItem><asp:ListItem>Low</asp:ListItem>
</asp:DropDownList></td></tr>
<tr><td>Status</td><td><asp:DropDownList id="lstStatus" runat="server">
<asp:ListItem>Open</asp:ListItem><asp:ListItem>Assigned</asp:ListItem><asp:ListItem>Pending</asp:ListItem>
<asp:ListItem Value="25">25%</asp:ListItem><asp:ListItem Value="50">50%</asp:ListItem><asp:ListItem Value="75">75%</asp:ListItem>
<asp:ListItem Value="100">100%</asp:ListItem><asp:ListItem>Complete</asp:ListItem>
</asp:DropDownList></td></tr>
<tr><td>Due Date</td><td><script><asp:Literal id="litReqDueDate" runat="server" /></script></td></tr>
<tr><td>Subject</td><td><asp:TextBox id="txtSubject" runat="server" Columns="60" /></td></tr>
<tr><td valign="top">Description</td><td><script><asp:Literal id="litRTB" runat="server" /></script></td></tr>
</table>
</div>
<div id="tabNotes" style="display:none">
New Note<br><script><asp:Literal id="litRTBNotes" runat="server" /></script>
<asp:DataGrid id="dgNotes" runat="server" AutoGenerateColumns="False">
<Columns>
<asp:BoundColumn DataField="NoteDate" HeaderText="Date" />
<asp:BoundColumn DataField="NoteText" HeaderText="Note" />
<asp:BoundColumn DataField="NoteAuthor" HeaderText="Author" />
</Columns>
</asp:DataGrid>
</div>
<div id="tabHistory" style="display:none">
<asp:DataGrid id="dgStatus" runat="server" AutoGenerateColumns="False">
<Columns>
<asp:BoundColumn DataField="HistoryDate" HeaderText="Date" />
<asp:BoundColumn DataField="Action" HeaderText="Action" />
<asp:BoundColumn DataField="User" HeaderText="User" />
</Columns>
</asp:DataGrid>
</div>
<div id="tabAttachments" style="display:none">
<table><asp:Literal id="litAttachments" runat="server" /></table>
<input type="file" id="FileName1" runat="server"><input type="file" id="FileName2" runat="server"><input type="file" id="FileName3" runat="server"><br>
<input type="file" id="FileName4" runat="server"><input type="file" id="FileName5" runat="server"><input type="file" id="FileName6" runat="server"><br>
<input type="file" id="FileName7" runat="server"><input type="file" id="FileName8" runat="server"><input type="file" id="FileName9" runat="server"><br>
<input type="file" id="FileName10" runat="server"><input type="file" id="FileName11" runat="server"><input type="file" id="FileName12" runat="server"><br>
<input type="file" id="FileName13" runat="server"><input type="file" id="FileName14" runat="server"><input type="file" id="FileName15" runat="server"><br>
</div>
<div id="tabTime" style="display:none">
<table>
<tr><td>Assigned To</td><td><asp:Label id="lblTimeAssignedTo" runat="server" /></td></tr>
<tr><td>Task</td><td><asp:Label id="lblTimeTaskDesc" runat="server" /></td></tr>
<tr id="rwEstimatedTime" runat="server"><td>Estimated hours</td><td><asp:TextBox id="txtEstimate" runat="server" /></td></tr>
<tr><td>Hours spent</td><td><asp:TextBox id="txtTimeSpent" runat="server" /></td></tr>
<tr><td>Dependencies</td><td><asp:TextBox id="txtDependencies" runat="server" Columns="50" /></td></tr>
</table>
</div>
<div id="tabDates" style="display:none">
<table>
<tr><td>Assigned To</td><td><asp:Label id="lblDatesAssignedTo" runat="server" /></td></tr>
<tr><td>Task</td><td><asp:Label id="lblDatesTaskDesc" runat="server" /></td></tr>
</table>
<table><asp:Literal id="litImportantDates" runat="server" /></table>
<asp:Literal id="litJSDates" runat="server" />
</div>
<asp:Button id="cmdSave" runat="server" Text="Save" /> <input type="button" value="Cancel" onclick="window.close()">
<asp:Literal id="litSetTab" runat="server" />
</form>
</body>
</html>
