<%@ Page language="c#" Codebehind="addrequest.aspx.cs" AutoEventWireup="false" Inherits="IntranetApps.RequestWorkflow.dlgWorkflowAddRequest2" %>
<html>
<head><title>Add Request</title>
<script src="/stubs/DateInput.js"></script>
<script src="/stubs/editor.js"></script>
</head>
<body>
<form id="Form1" method="post" enctype="multipart/form-data" runat="server">
<table>
<tr><td>Request Type</td><td><asp:DropDownList id="lstRequestType" runat="server" /></td></tr>
<tr><td>Requestor</td><td><asp:Label id="lblRequestor" runat="server" /><asp:Label id="hdnRequestorEmail" runat="server" style="display:none" /></td></tr>
<tr><td>Request Date</td><td><asp:Label id="lblRequestDate" runat="server" /></td></tr>
<tr><td>Department</td><td><asp:DropDownList id="lstDepartment" runat="server" /></td></tr>
<tr><td>Assigned To</td><td><asp:DropDownList id="lstAssignedTo" runat="server" /></td></tr>
<tr><td>Priority</td><td><asp:DropDownList id="lstPriority" runat="server">
<asp:ListItem>High</asp:ListItem><asp:ListItem Selected="True">Medium</asp:ListItem><asp:ListItem>Low</asp:ListItem>
</asp:DropDownList></td></tr>
<tr><td>Status</td><td><asp:DropDownList id="lstStatus" runat="server">
<asp:ListItem>Open</asp:ListItem><asp:ListItem>Assigned</asp:ListItem><asp:ListItem>Pending</asp:ListItem>
<asp:ListItem Value="25">25%</asp:ListItem><asp:ListItem Value="50">50%</asp:ListItem><asp:ListItem Value="75">75%</asp:ListItem>
<asp:ListItem Value="100">100%</asp:ListItem><asp:ListItem>Complete</asp:ListItem>
</asp:DropDownList></td></tr>
<tr><td>Due Date</td><td><script><asp:Literal id="litReqDueDate" runat="server" /></script></td></tr>
<tr><td>Subject</td><td><asp:TextBox id="txtSubject" runat="server" Columns="60" /></td></tr>
<tr><td valign="top">Description</td><td><script><asp:Literal id="litRTB" runat="server" /></script></td></tr>
<tr><td valign="top">Note</td><td><script><asp:Literal id="litRTBNotes" runat="server" /></script></td></tr>
<tr><td valign="top">Attachments</td><td><asp:Literal id="litAttachments" runat="server" /><br>
<input type="file" id="FileName1" runat="server"><input type="file" id="FileName2" runat="server"><input type="file" id="FileName3" runat="server"><br>
<input type="file" id="FileName4" runat="server"><input type="file" id="FileName5" runat="server"><input type="file" id="FileName6" runat="server"><br>
<input type="file" id="FileName7" runat="server"><input type="file" id="FileName8" runat="server"><input type="file" id="FileName9" runat="server"><br>
<input type="file" id="FileName10" runat="server"><input type="file" id="FileName11" runat="server"><input type="file" id="FileName12" runat="server"><br>
<input type="file" id="FileName13" runat="server"><input type="file" id="FileName14" runat="server"><input type="file" id="FileName15" runat="server"></td></tr>
</table>
<asp:Button id="cmdSave" runat="server" Text="Save" /> <input type="button" value="Cancel" onclick="window.close()">
</form>
</body>
</html>
