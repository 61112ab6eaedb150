<%@ Page language="c#" Codebehind="modPMTasks1.aspx.cs" AutoEventWireup="false" Inherits="Intranet.modPMTasks1" %>
<html>
<head><title>Project Tasks</title>
<script src="/stubs/DateInput.js"></script>
<script>
var uid = '<%= HttpUtility.JavaScriptStringEncode(Request["userid"]) %>';
var pname = '<%= HttpUtility.JavaScriptStringEncode(Request["ProjectName"]) %>';
var cname = '<%= HttpUtility.JavaScriptStringEncode(Request["ClientName"]) %>';
var pid = '<%= HttpUtility.JavaScriptStringEncode(Request["ProjectID"]) %>';
function here(){
	return 'userid=' + encodeURIComponent(uid) + '&ClientName=' + encodeURIComponent(cname) + '&ProjectName=' + encodeURIComponent(pname) + '&ProjectID=' + encodeURIComponent(pid);
}
function addTask(){
	top.parent.fr_main.OpenDialogWin('PMAddTask',750,680,uid,encodeURIComponent(pname + '~' + cname + '~' + pid));
}
function editTask(id){
	top.parent.fr_main.OpenDialogWin('PMEditTask',750,680,uid,encodeURIComponent(pname + '~' + cname + '~' + pid + '~' + id));
}
function taskAttachments(id, task){
	top.parent.fr_main.OpenDialogWin('PMAttachments',500,450,uid,encodeURIComponent(pname + '~' + cname + '~' + task + '~T~' + pid + '~~' + id));
}
function confirmDeleteTask(id){
	if (confirm('Delete this task with its deliverables and attachments?')) location.href = 'modPMTasks.aspx?fn=deleteTask&ID=' + id + '&' + here();
}
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<a href="modPMClients.aspx?userid=<%= HttpUtility.UrlEncode(Request["userid"]) %>">Clients &amp; Projects</a> &gt;
<b><asp:Label id="lblClientName" runat="server" /></b> &gt; <b><asp:Label id="lblProjectName" runat="server" /></b>
<input type="button" name="cmdAddTask" value="Add Task" onclick="addTask()">
<table>
<tr><td>Start date from</td><td><script><asp:Literal id="litStartDate_begin" runat="server" /></script></td>
<td>to</td><td><script><asp:Literal id="litStartDate_end" runat="server" /></script></td></tr>
<tr><td>Due date from</td><td><script><asp:Literal id="litDueDate_begin" runat="server" /></script></td>
<td>to</td><td><script><asp:Literal id="litDueDate_end" runat="server" /></script></td></tr>
<tr><td>Owner</td><td><asp:DropDownList id="lstOwner" runat="server" /></td>
<td>Status</td><td><asp:DropDownList id="lstStatus" runat="server">
<asp:ListItem>All</asp:ListItem><asp:ListItem>All Open</asp:ListItem><asp:ListItem>All Completed</asp:ListItem>
<asp:ListItem>Nearing Due Date</asp:ListItem><asp:ListItem>Past Due</asp:ListItem></asp:DropDownList>
<asp:DropDownList id="lstClient" runat="server" Visible="false" />
<asp:Button id="cmdGo" runat="server" Text="Go" /></td></tr>
</table>
<asp:DataGrid id="dg" runat="server" AutoGenerateColumns="false" AllowSorting="true" Width="100%"
	OnSortCommand="dg_SortClick" OnItemDataBound="SetItem">
<Columns>
<asp:TemplateColumn HeaderText="Files"><ItemTemplate>
<a href="#" onclick='taskAttachments(<%# Eval("TaskID") %>, "<%# HttpUtility.JavaScriptStringEncode(Eval("TaskDesc").ToString()) %>");return false'><%# Eval("ACount") %></a>
</ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Deliverables"><ItemTemplate>
<a href='modPMDeliverables.aspx?userid=<%# HttpUtility.UrlEncode(Request["userid"]) %>&amp;ProjectID=<%# Eval("ProjectID") %>&amp;ClientName=<%# HttpUtility.UrlEncode(Request["ClientName"]) %>&amp;ProjectName=<%# HttpUtility.UrlEncode(Request["ProjectName"]) %>&amp;TaskName=<%# HttpUtility.UrlEncode(Eval("TaskDesc").ToString()) %>&amp;TaskID=<%# Eval("TaskID") %>'><%# Eval("DCount") %></a>
</ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="TaskID" HeaderText="ID" SortExpression="TaskID" />
<asp:BoundColumn DataField="TaskDesc" HeaderText="Task" SortExpression="TaskDesc" />
<asp:BoundColumn DataField="RequestType" HeaderText="Type" SortExpression="RequestType" />
<asp:BoundColumn DataField="Priority" HeaderText="Priority" SortExpression="Priority" />
<asp:BoundColumn DataField="startdate" HeaderText="Start" SortExpression="RequestDate" />
<asp:BoundColumn DataField="duedate" HeaderText="Due" SortExpression="DeploymentDate" />
<asp:BoundColumn DataField="Owner" HeaderText="Owner" SortExpression="Owner" />
<asp:TemplateColumn HeaderText="Complete" SortExpression="Status"><ItemTemplate><%# GetStatusPercent(Eval("Status").ToString()) %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Status"><ItemTemplate><%# GetStatus(Eval("Status").ToString()) %></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="ScopeAdherence" Visible="false" />
<asp:BoundColumn DataField="ScheduleAdherence" Visible="false" />
<asp:BoundColumn DataField="BudgetAdherence" Visible="false" />
<asp:BoundColumn DataField="Comments" Visible="false" />
<asp:TemplateColumn><ItemTemplate>
<asp:HyperLink runat="server" Text="Edit" NavigateUrl='<%# "javascript:editTask(" + Eval("TaskID") + ")" %>' />
</ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn><ItemTemplate>
<asp:HyperLink runat="server" Text="Delete" NavigateUrl='<%# "javascript:confirmDeleteTask(" + Eval("TaskID") + ")" %>' />
</ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<asp:Literal id="litForms" runat="server" />
<asp:Literal id="litJS" runat="server" />
</form>
</body>
</html>
