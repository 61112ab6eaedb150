<%@ Page language="c#" Codebehind="dlgPMAddProject.aspx.cs" AutoEventWireup="false" Inherits="Intranet.dlgPMAddProject" %>
<html>
<head><title>Add Project</title>
<script src="/stubs/DateInput.js"></script>
<script src="/stubs/editor.js"></script>
<script>
function addTeamMember(){
	var f = document.getElementById('hdnTeamCount'), n = parseInt(f.value, 10);
	var row = document.getElementById('tblTeam').insertRow(-1);
	row.insertCell(0).innerHTML = '<select name="lstTeam' + n + '">' + document.getElementById('lstTeam1').innerHTML + '</select>';
	f.value = n + 1;
}
</script>
</head>
<body>
<form id="Form1" method="post" enctype="multipart/form-data" runat="server">
<table>
<tr><td>Project name</td><td><asp:TextBox id="txtSubject" runat="server" Width="400" /></td></tr>
<tr><td>Project type</td><td><asp:DropDownList id="lstRequestType" runat="server" /></td></tr>
<tr><td>Client</td><td><asp:DropDownList id="lstDepartment" runat="server" /></td></tr>
<tr><td>Category</td><td><asp:TextBox id="txtCategory" runat="server" /></td></tr>
<tr><td>Owner</td><td><asp:DropDownList id="lstAssignedTo" runat="server" /><asp:DropDownList id="lstProject" runat="server" Visible="false" /></td></tr>
<tr><td>Requestor</td><td><asp:Label id="lblRequestor" runat="server" /><asp:Label id="hdnRequestorEmail" runat="server" style="display:none" /></td></tr>
<tr><td>Request date</td><td><asp:Label id="lblRequestDate" runat="server" /></td></tr>
<tr><td>Due date</td><td><script><asp:Literal id="litReqDueDate" runat="server" /></script></td></tr>
<tr><td valign="top">Description</td><td><script><asp:Literal id="litRTB" runat="server" /></script></td></tr>
<tr><td valign="top">Note</td><td><script><asp:Literal id="litRTBNotes" runat="server" /></script></td></tr>
<tr><td valign="top">Team</td><td><table id="tblTeam"><tr><td><select name="lstTeam1" id="lstTeam1"><%= GetAvailableTeamMembers() %></select></td></tr></table>
<input type="button" value="Add Team Member" onclick="addTeamMember()"><input type="hidden" id="hdnTeamCount" runat="server" value="2"></td></tr>
<tr><td valign="top">Attachments</td><td><asp:Literal id="litAttachments" runat="server" /><br>
<input type="file" id="FileName1" runat="server"><br><input type="file" id="FileName2" runat="server"><br><input type="file" id="FileName3" runat="server"><br>
<input type="file" id="FileName4" runat="server"><br><input type="file" id="FileName5" runat="server"><br><input type="file" id="FileName6" runat="server"><br>
<input type="file" id="FileName7" runat="server"><br><input type="file" id="FileName8" runat="server"><br><input type="file" id="FileName9" runat="server"><br>
<input type="file" id="FileName10" runat="server"><br><input type="file" id="FileName11" runat="server"><br><input type="file" id="FileName12" runat="server"><br>
<input type="file" id="FileName13" runat="server"><br><input type="file" id="FileName14" runat="server"><br><input type="file" id="FileName15" runat="server"></td></tr>
<tr><td></td><td><asp:Button id="cmdSave" runat="server" Text="Save" /> <input type="button" value="Cancel" onclick="window.close()"></td></tr>
</table>
</form>
</body>
</html>
