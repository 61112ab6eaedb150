<%@ Page language="c#" Codebehind="dlgPMEditProject.aspx.cs" AutoEventWireup="false" Inherits="Intranet.dlgPMEditProject1" %>
<html>
<head><title>Edit Project</title>
<script src="/stubs/DateInput.js"></script>
<script src="/stubs/editor.js"></script>
<script>
function showTab(name){
	var tabs = ['Details','Notes','History','Team','Attachments'];
	for (var i = 0; i < tabs.length; i++) document.getElementById('tab' + tabs[i]).style.display = (tabs[i] == name ? '' : 'none');
	document.getElementById('hdnTab').value = name;
}
function setTabAttachments(){ showTab('Attachments'); }
function setTime(){ showTab('Team'); }
function reloadWith(fn, id, tab){
	location.href = 'dlgPMEditProject.aspx?fn=' + fn + '&delID=' + id + '&hdnTab=' + tab + '&id=<%= HttpUtility.UrlEncode(Request["id"]) %>&userid=<%= HttpUtility.UrlEncode(Request["userid"]) %>';
}
function confirmDeleteAttachment(id){ if (confirm('Delete this attachment?')) reloadWith('deleteAttachment', id, 'Attachments'); }
function confirmDeleteTeam(id){ if (confirm('Remove this team member?')) reloadWith('deleteTeam', id, 'Team'); }
function addTeamMember(){
	var f = document.getElementById('hdnTeamCount'), n = parseInt(f.value, 10);
	var row = document.getElementById('tblNewTeam').insertRow(-1);
	row.insertCell(0).innerHTML = '<select name="lstTeam' + n + '">' + document.getElementById('lstTeam1').innerHTML + '</select>';
	f.value = n + 1;
}
</script>
</head>
<body>
<form id="Form1" method="post" enctype="multipart/form-data" runat="server">
<input type="hidden" id="hdnTab" runat="server">
<a href="#" onclick="showTab('Details');return false">Details</a> | <a href="#" onclick="showTab('Notes');return false">Notes</a> |
<a href="#" onclick="showTab('History');return false">History</a> | <a href="#" onclick="showTab('Team');return false">Team</a> |
<a href="#" onclick="showTab('Attachments');return false">Attachments</a>
<asp:Label id="hdnOrigStatus" runat="server" style="display:none" /><asp:Label id="hdnOrigAssignee" runat="server" style="display:none" /><asp:Label id="hdnRequestorEmail" runat="server" style="display:none" />
<div id="tabDetails"><table>
<tr><td>Project ID</td><td><asp:Label id="lblRequestID" runat="server" /></td></tr>
<tr><td>Project name</td><td><asp:TextBox id="txtSubject" runat="server" Width="400" /></td></tr>
<tr><td>Project type</td><td><asp:DropDownList id="lstRequestType" runat="server" /><asp:DropDownList id="lstProject" runat="server" Visible="false" /></td></tr>
<tr><td>Client</td><td><asp:DropDownList id="lstDepartment" runat="server" /></td></tr>
<tr><td>Category</td><td><asp:TextBox id="txtCategory" runat="server" /></td></tr>
<tr><td>Owner</td><td><asp:DropDownList id="lstAssignedTo" runat="server" /></td></tr>
<tr><td>Requestor</td><td><asp:Label id="lblRequestor" runat="server" /></td></tr>
<tr><td>Start date</td><td><asp:Label id="lblRequestDate" runat="server" /></td></tr>
<tr><td>Due date</td><td><script><asp:Literal id="litReqDueDate" runat="server" /></script></td></tr>
<tr><td>Complete</td><td><asp:Label id="lblProjectStatus" runat="server" /><asp:DropDownList id="lstStatus" runat="server">
<asp:ListItem Value="0">0%</asp:ListItem><asp:ListItem Value="10">10%</asp:ListItem><asp:ListItem Value="20">20%</asp:ListItem>
<asp:ListItem Value="30">30%</asp:ListItem><asp:ListItem Value="40">40%</asp:ListItem><asp:ListItem Value="50">50%</asp:ListItem>
<asp:ListItem Value="60">60%</asp:ListItem><asp:ListItem Value="70">70%</asp:ListItem><asp:ListItem Value="80">80%</asp:ListItem>
<asp:ListItem Value="90">90%</asp:ListItem><asp:ListItem Value="100">100%</asp:ListItem></asp:DropDownList></td></tr>
<tr><td valign="top">Description</td><td><script><asp:Literal id="litRTB" runat="server" /></script></td></tr>
</table></div>
<div id="tabNotes" style="display:none">
New note:<br><script><asp:Literal id="litRTBNotes" runat="server" /></script>
<asp:DataGrid id="dgNotes" runat="server" AutoGenerateColumns="false" Width="100%">
<Columns>
<asp:BoundColumn DataField="NoteDate" HeaderText="Date" />
<asp:BoundColumn DataField="NoteAuthor" HeaderText="Author" />
<asp:BoundColumn DataField="NoteText" HeaderText="Note" />
</Columns>
</asp:DataGrid>
</div>
<div id="tabHistory" style="display:none">
<asp:DataGrid id="dgStatus" runat="server" AutoGenerateColumns="false" Width="100%">
<Columns>
<asp:BoundColumn DataField="HistoryDate" HeaderText="Date" />
<asp:BoundColumn DataField="User" HeaderText="User" />
<asp:BoundColumn DataField="Action" HeaderText="Action" />
</Columns>
</asp:DataGrid>
</div>
<div id="tabTeam" style="display:none">
<table><asp:Literal id="litTeam" runat="server" /></table>
<table id="tblNewTeam"><tr><td><select name="lstTeam1" id="lstTeam1"><%= GetAvailableTeamMembers() %></select></td></tr></table>
<input type="button" value="Add Team Member" onclick="addTeamMember()"><input type="hidden" id="hdnTeamCount" runat="server" value="2">
</div>
<div id="tabAttachments" style="display:none">
<table><asp:Literal id="litAttachments" runat="server" /></table>
<input type="file" id="FileName1" runat="server"><br><input type="file" id="FileName2" runat="server"><br><input type="file" id="FileName3" runat="server"><br>
<input type="file" id="FileName4" runat="server"><br><input type="file" id="FileName5" runat="server"><br><input type="file" id="FileName6" runat="server"><br>
<input type="file" id="FileName7" runat="server"><br><input type="file" id="FileName8" runat="server"><br><input type="file" id="FileName9" runat="server"><br>
<input type="file" id="FileName10" runat="server"><br><input type="file" id="FileName11" runat="server"><br><input type="file" id="FileName12" runat="server"><br>
<input type="file" id="FileName13" runat="server"><br><input type="file" id="FileName14" runat="server"><br><input type="file" id="FileName15" runat="server">
</div>
<asp:Button id="cmdSave" runat="server" Text="Save" /> <input type="button" value="Cancel" onclick="window.close()">
<asp:Literal id="litSetTab" runat="server" />
</form>
</body>
</html>
