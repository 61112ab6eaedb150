<%@ Page language="c#" Codebehind="modPMDeliverables1.aspx.cs" AutoEventWireup="false" Inherits="Intranet.modPMDeliverables1" %>
<html>
<head><title>Deliverables</title>
<script src="/stubs/DateInput.js"></script>
<script>
var uid = '<%= HttpUtility.JavaScriptStringEncode(Request["userid"]) %>';
var pname = '<%= HttpUtility.JavaScriptStringEncode(Request["ProjectName"]) %>';
var cname = '<%= HttpUtility.JavaScriptStringEncode(Request["ClientName"]) %>';
var tname = '<%= HttpUtility.JavaScriptStringEncode(Request["TaskName"]) %>';
var pid = '<%= HttpUtility.JavaScriptStringEncode(Request["ProjectID"]) %>';
var tid = '<%= HttpUtility.JavaScriptStringEncode(Request["TaskID"]) %>';
function addDeliverable(){
	top.parent.fr_main.OpenDialogWin('PMAddDeliverable',550,500,uid,encodeURIComponent(pname + '~' + cname + '~' + tname + '~' + pid + '~' + tid));
}
function editDeliverable(id){
	top.parent.fr_main.OpenDialogWin('PMEditDeliverable',550,500,uid,encodeURIComponent(pname + '~' + cname + '~' + tname + '~' + tid + '~' + pid + '~' + id));
}
function deliverableAttachments(id, name){
	top.parent.fr_main.OpenDialogWin('PMAttachmentsD',500,450,uid,encodeURIComponent(pname + '~' + cname + '~' + tname + '~' + tid + '~' + pid + '~' + name + '~' + id));
}
function confirmDeleteDeliverable(id){
	if (confirm('Delete this deliverable?'))
		location.href = 'modPMDeliverables.aspx?fn=deleteDeliverable&ID=' + id + '&userid=' + encodeURIComponent(uid) + '&ProjectID=' + encodeURIComponent(pid) + '&ClientName=' + encodeURIComponent(cname) +
			'&ProjectName=' + encodeURIComponent(pname) + '&TaskName=' + encodeURIComponent(tname) + '&TaskID=' + encodeURIComponent(tid);
}
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<a href="modPMClients.aspx?userid=<%= HttpUtility.UrlEncode(Request["userid"]) %>">Clients &amp; Projects</a> &gt;
<b><asp:Label id="lblClientName" runat="server" /></b> &gt;
<a href="modPMTasks.aspx?userid=<%= HttpUtility.UrlEncode(Request["userid"]) %>&amp;ClientName=<%= HttpUtility.UrlEncode(Request["ClientName"]) %>&amp;ProjectName=<%= HttpUtility.UrlEncode(Request["ProjectName"]) %>&amp;ProjectID=<%= HttpUtility.UrlEncode(Request["ProjectID"]) %>"><asp:Label id="lblProjectName" runat="server" /></a> &gt;
<b><asp:Label id="lblTaskName" runat="server" /></b>
<input type="button" name="cmdAddDeliverable" value="Add Deliverable" onclick="addDeliverable()">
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
<a href="#" onclick='deliverableAttachments(<%# Eval("DeliverableID") %>, "<%# HttpUtility.JavaScriptStringEncode(Eval("deliverablename").ToString()) %>");return false'><%# Eval("ACount") %></a>
</ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="DeliverableID" HeaderText="ID" SortExpression="pm_Deliverables.DeliverableID" />
<asp:BoundColumn DataField="deliverablename" HeaderText="Deliverable" SortExpression="deliverablename" />
<asp:BoundColumn DataField="startdate" HeaderText="Start" SortExpression="pm_Deliverables.StartDate" DataFormatString="{0:d}" />
<asp:BoundColumn DataField="duedate" HeaderText="Due" SortExpression="pm_Deliverables.DueDate" DataFormatString="{0:d}" />
<asp:BoundColumn DataField="Owner" HeaderText="Owner" SortExpression="pm_Deliverables.Owner" />
<asp:BoundColumn DataField="Status" HeaderText="Complete" SortExpression="Status" DataFormatString="{0}%" />
<asp:TemplateColumn HeaderText="Status"><ItemTemplate><%# GetStatus(Eval("Status").ToString()) %></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="ScopeAdherence" HeaderText="Scope" />
<asp:BoundColumn DataField="ScheduleAdherence" HeaderText="Schedule" />
<asp:BoundColumn DataField="BudgetAdherence" HeaderText="Budget" />
<asp:BoundColumn DataField="ChangeOrder" HeaderText="Change Order" />
<asp:BoundColumn DataField="Comments" HeaderText="Comments" />
<asp:TemplateColumn><ItemTemplate>
<asp:HyperLink runat="server" Text="Edit" NavigateUrl='<%# "javascript:editDeliverable(" + Eval("DeliverableID") + ")" %>' />
</ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn><ItemTemplate>
<asp:HyperLink runat="server" Text="Delete" NavigateUrl='<%# "javascript:confirmDeleteDeliverable(" + Eval("DeliverableID") + ")" %>' />
</ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<asp:Literal id="litNoRecs" runat="server" />
<asp:Literal id="litJS" runat="server" />
</form>
</body>
</html>
