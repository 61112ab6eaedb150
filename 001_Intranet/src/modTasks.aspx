<%@ Page language="c#" Codebehind="modTasks.cs" AutoEventWireup="false" Inherits="Intranet.modTasks" %>
<html>
<head><title>My Tasks</title>
<script>
var uid = '<%= HttpUtility.JavaScriptStringEncode(Request["UserID"] ?? "") %>';
function editTask(id) { top.parent.fr_main.OpenDialogWin('Tasks', 550, 450, uid, id, 'edit'); }
function setStatus(id, st) { location.href = 'modTasks.aspx?fn=' + st + '&TaskID=' + id + '&UserID=' + encodeURIComponent(uid); }
function deleteTask(id) { if (confirm('Delete this task?')) location.href = 'modTasks.aspx?fn=delete&ID=' + id + '&UserID=' + encodeURIComponent(uid); }
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<asp:Literal id="litFavorites" runat="server" />
<asp:DataGrid id="dg" runat="server" AutoGenerateColumns="False" AllowSorting="True" OnSortCommand="dg_SortClick" Width="100%">
<Columns>
<asp:TemplateColumn HeaderText="Status" SortExpression="TaskStatus"><ItemTemplate>
<a href="javascript:setStatus(<%# Eval("TaskID") %>,'<%# (string)Eval("TaskStatus") == "Complete" ? "Open" : "Complete" %>')"><img border="0" alt="<%# Eval("TaskStatus") %>" src="<%# ShowStatus(Eval("TaskStatus")) %>"></a>
</ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Task" SortExpression="TaskDesc"><ItemTemplate>
<a href="javascript:editTask(<%# Eval("TaskID") %>)"><%# HttpUtility.HtmlEncode(Eval("TaskDesc").ToString()) %></a>
</ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="Priority" HeaderText="Priority" SortExpression="Priority" />
<asp:BoundColumn DataField="Duedate" HeaderText="Due" SortExpression="DueDate" DataFormatString="{0:d}" />
<asp:TemplateColumn><ItemTemplate><a href="javascript:deleteTask(<%# Eval("TaskID") %>)">Delete</a></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
</form>
</body>
</html>
