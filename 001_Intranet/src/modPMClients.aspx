<%@ Page language="c#" Codebehind="modPMClients.aspx.cs" AutoEventWireup="false" Inherits="Intranet.modPMClients" %>
<html>
<head><title>Clients &amp; Projects</title>
<script src="/stubs/DateInput.js"></script>
<script>
var uid = '<%= HttpUtility.JavaScriptStringEncode(Request["userid"]) %>';
function confirmDeleteClient(id){
	if (confirm('Delete this client?')) location.href = 'modPMClients.aspx?fn=deleteClient&ID=' + id + '&userid=' + encodeURIComponent(uid);
}
function confirmDeleteProject(id){
	if (confirm('Delete this project with its tasks, deliverables and attachments?')) location.href = 'modPMClients.aspx?fn=deleteProject&ID=' + id + '&userid=' + encodeURIComponent(uid);
}
function accessDenied(){
	alert('You do not have access to this function.');
}
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<input type="button" name="cmdAddClient" value="Add Client" onclick="top.parent.fr_main.OpenDialogWin('AddClient_z',450,350,uid)">
<input type="button" name="cmdAddProject" value="Add Project" onclick="top.parent.fr_main.OpenDialogWin('PMAddProject',750,680,uid)">
<input type="button" name="cmdWFTemplates" value="Project Templates" onclick="top.parent.fr_main.OpenDialogWin('PTemplates',500,450,uid)">
<asp:CheckBox id="chkUnassigned" runat="server" AutoPostBack="true" Text="Unassigned" />
<table>
<tr><td>Start date from</td><td><script><asp:Literal id="litStartDate_begin" runat="server" /></script></td>
<td>to</td><td><script><asp:Literal id="litStartDate_end" runat="server" /></script></td></tr>
<tr><td>Due date from</td><td><script><asp:Literal id="litDueDate_begin" runat="server" /></script></td>
<td>to</td><td><script><asp:Literal id="litDueDate_end" runat="server" /></script></td></tr>
<tr><td>Client</td><td><asp:DropDownList id="lstClient" runat="server" /></td>
<td>Type</td><td><asp:DropDownList id="lstType" runat="server" /></td></tr>
<tr><td>Owner</td><td><asp:DropDownList id="lstRequestor" runat="server" /></td>
<td>Status</td><td><asp:DropDownList id="lstStatus" runat="server">
<asp:ListItem>All</asp:ListItem><asp:ListItem>All Open</asp:ListItem><asp:ListItem>All Completed</asp:ListItem>
<asp:ListItem>Nearing Due</asp:ListItem><asp:ListItem>Past Due</asp:ListItem></asp:DropDownList>
<asp:Button id="cmdGo" runat="server" Text="Go" /></td></tr>
</table>
<table width="100%" cellspacing="0">
<tr><td></td><td><b>Project</b></td><td><b>Type</b></td><td><b>Start</b></td><td><b>Due</b></td><td><b>Owner</b></td><td><b>Complete</b></td><td><b>Status</b></td><td></td><td></td></tr>
<asp:Literal id="litForms" runat="server" />
</table>
<asp:Literal id="litJS" runat="server" />
</form>
</body>
</html>
