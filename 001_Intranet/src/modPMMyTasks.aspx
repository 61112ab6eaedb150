<%@ Page language="c#" Codebehind="modPMMyTasks.aspx.cs" AutoEventWireup="false" Inherits="Intranet.modPMMyTasks" %>
<html>
<head><title>Project Tasks</title>
<script>
function ddrivetip(text){
	var t = document.getElementById('tip');
	t.innerHTML = text;
	t.style.display = '';
}
function hideddrivetip(){
	document.getElementById('tip').style.display = 'none';
}
</script>
</head>
<body>
<div id="tip" style="display:none;position:absolute;right:5px;top:5px;background:lightyellow;border:1px solid black;font-size:11px"></div>
<form id="Form1" method="post" runat="server">
<input type="hidden" id="hdnType" runat="server">
<table id="tblAssigned" runat="server"><tr><td>Owner</td><td><asp:DropDownList id="lstOwner" runat="server" AutoPostBack="true" /></td></tr></table>
<asp:DataGrid id="dg1" runat="server" AutoGenerateColumns="false" AllowSorting="true" Width="100%"
	OnSortCommand="dg_SortClick" OnItemDataBound="SetItem">
<Columns>
<asp:TemplateColumn><ItemTemplate><img src='<%# ShowStatus(Eval("status").ToString()) %>' alt=''></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="subject" HeaderText="Task" SortExpression="subject" />
<asp:BoundColumn DataField="priority" HeaderText="Priority" SortExpression="workflow_request.priority" />
<asp:BoundColumn DataField="status" HeaderText="Complete" SortExpression="workflow_request.status" />
<asp:BoundColumn DataField="deploymentdate" HeaderText="Due" SortExpression="deploymentdate" DataFormatString="{0:d}" />
<asp:BoundColumn DataField="projectname" HeaderText="Project" SortExpression="projectname" Visible="false" />
<asp:BoundColumn DataField="assignedto" HeaderText="Owner" SortExpression="assignedto" />
<asp:BoundColumn DataField="requestor" HeaderText="Requestor" Visible="false" />
<asp:BoundColumn DataField="requesttype" HeaderText="Type" Visible="false" />
<asp:BoundColumn DataField="requestdate" HeaderText="Requested" Visible="false" DataFormatString="{0:d}" />
</Columns>
</asp:DataGrid>
</form>
</body>
</html>
