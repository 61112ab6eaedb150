<%@ Page language="c#" Codebehind="defaultSHWF.aspx.cs" AutoEventWireup="false" Inherits="IntranetApps.RequestWorkflow.defaultSHWF" %>
<html>
<head><title>Requests with Projects</title>
<script src="/stubs/DateInput.js"></script>
<script>
var uid = '<%= HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(Request["UserID"] + "")) %>';
// the dialogs refresh this module through opener.document.frames['fr_modSHAppRequest'] (IE's frames collection)
if (!document.frames) document.frames = { fr_modSHAppRequest: parent.parent.frames['fr_modSHAppRequest'] || window };
function openDlg(url) { window.open(url, '_blank', 'width=780,height=640,scrollbars=yes,resizable=yes'); }
function addRequest() { openDlg('dlgSHWorkflowAddRequestb.aspx?userid=' + uid); }
function editRequest(id, tab) { openDlg('dlgSHWorkflowEditRequest.aspx?id=' + id + '&userid=' + uid + (tab ? '&hdnTab=' + tab : '')); }
function deleteRequest(id) { if (confirm('Delete request ' + id + '?')) location.href = 'defaultSHWF.aspx?fn=deleteRequest&ID=' + id + '&UserID=' + uid; }
function editTypes() { openDlg('dlgSHWorkflowAdmin.aspx?userid=' + uid); }
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<table>
<tr><td>Owner</td><td><asp:DropDownList id="lstOwner" runat="server" /></td>
<td>Requestor</td><td><asp:DropDownList id="lstRequestor" runat="server" /></td>
<td>Type</td><td><asp:DropDownList id="lstRequestType" runat="server" /></td></tr>
<tr><td>Priority</td><td><asp:DropDownList id="lstPriority" runat="server">
<asp:ListItem>All</asp:ListItem><asp:ListItem>High</asp:ListItem><asp:ListItem>Medium</asp:ListItem><asp:ListItem>Low</asp:ListItem>
</asp:DropDownList></td>
<td>Status</td><td><asp:DropDownList id="lstStatus" runat="server">
<asp:ListItem>All</asp:ListItem><asp:ListItem>Open</asp:ListItem><asp:ListItem>Assigned</asp:ListItem><asp:ListItem>Pending</asp:ListItem>
<asp:ListItem>Complete</asp:ListItem><asp:ListItem>Nearing Due Date</asp:ListItem><asp:ListItem>Past Due</asp:ListItem>
</asp:DropDownList></td></tr>
<tr><td>Requested from</td><td><script><asp:Literal id="litStartDate_begin" runat="server" /></script></td>
<td>to</td><td><script><asp:Literal id="litStartDate_end" runat="server" /></script></td></tr>
<tr><td>Due from</td><td><script><asp:Literal id="litDueDate_begin" runat="server" /></script></td>
<td>to</td><td><script><asp:Literal id="litDueDate_end" runat="server" /></script></td>
<td><asp:Button id="cmdGo" runat="server" Text="Go" /></td></tr>
</table>
<input type="button" name="cmdAddRequest" value="Add Request" onclick="addRequest()">
<input type="button" id="cmdReqEdit" value="Request Types" onclick="editTypes()">
<asp:DataGrid id="dg" runat="server" AutoGenerateColumns="False" AllowSorting="True" OnItemDataBound="SetItem" OnSortCommand="dg_SortClick">
<Columns>
<asp:TemplateColumn><ItemTemplate><%# GetStatus(DataBinder.Eval(Container.DataItem, "Status").ToString()) %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn Visible="False"><ItemTemplate><a href="" onclick="editRequest(<%# DataBinder.Eval(Container.DataItem, "RequestID") %>,'Time');return false">Hours</a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn><ItemTemplate><a href="" onclick="editRequest(<%# DataBinder.Eval(Container.DataItem, "RequestID") %>);return false">Edit</a></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="RequestID" HeaderText="ID" SortExpression="RequestID" />
<asp:BoundColumn DataField="Projectname" HeaderText="Project" SortExpression="Projectname" />
<asp:BoundColumn DataField="Subject" HeaderText="Subject" SortExpression="Subject" />
<asp:BoundColumn DataField="RequestType" HeaderText="Type" SortExpression="RequestType" />
<asp:BoundColumn DataField="Priority" HeaderText="Priority" SortExpression="workflow_request.Priority" />
<asp:BoundColumn DataField="Requestor" HeaderText="Requestor" SortExpression="workflow_request.Requestor" />
<asp:BoundColumn DataField="AssignedTo" HeaderText="Owner" SortExpression="AssignedTo" />
<asp:BoundColumn DataField="Status" HeaderText="Status" SortExpression="workflow_request.Status" />
<asp:BoundColumn DataField="RequestDate" HeaderText="Requested" SortExpression="RequestDate" DataFormatString="{0:d}" />
<asp:BoundColumn DataField="DeploymentDate" HeaderText="Due" SortExpression="DeploymentDate" DataFormatString="{0:d}" />
<asp:TemplateColumn><ItemTemplate><a href="" onclick="editRequest(<%# DataBinder.Eval(Container.DataItem, "RequestID") %>,'Attachments');return false">Attachments</a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn><ItemTemplate><a href="" onclick="deleteRequest(<%# DataBinder.Eval(Container.DataItem, "RequestID") %>);return false">Delete</a></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<asp:Literal id="litForms" runat="server" />
<asp:Literal id="litJS" runat="server" />
</form>
</body>
</html>
