<%@ Page language="c#" Codebehind="dlgPMTemplatesAdd.aspx.cs" AutoEventWireup="false" Inherits="Intranet.dlgPMTemplatesAdd" %>
<html>
<head><title>Add Project Type</title>
<script>
function addRow(){
	var f = document.getElementById('hdnCount'), n = parseInt(f.value, 10) + 1;
	var row = document.getElementById('tblTasks').insertRow(-1);
	row.insertCell(0).innerHTML = 'Task:';
	row.insertCell(1).innerHTML = '<input id="txt' + n + '" name="txt' + n + '" style="WIDTH:358px">';
	f.value = n;
}
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<table>
<tr><td>Project type</td><td><asp:TextBox id="txtRequestType" runat="server" Width="358" /></td></tr>
</table>
<table id="tblTasks">
<tr><td>Task:</td><td><input id="txt1" name="txt1" style="WIDTH:358px"></td></tr>
</table>
<input type="hidden" id="hdnCount" runat="server" value="1">
<input type="button" value="Add Task" onclick="addRow()">
<asp:Button id="cmdSave" runat="server" Text="Save" /> <asp:Button id="cmdCancel" runat="server" Text="Cancel" />
</form>
</body>
</html>
