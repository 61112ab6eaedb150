<%@ Page language="c#" Codebehind="dlgPMAddTask.aspx.cs" AutoEventWireup="false" Inherits="Intranet.dlgPMAddTask" %>
<html>
<head><title>Add Task</title>
<script src="/stubs/DateInput.js"></script>
<script src="/stubs/editor.js"></script>
</head>
<body>
<form id="Form1" method="post" enctype="multipart/form-data" runat="server">
<table>
<tr><td>Task</td><td><asp:TextBox id="txtSubject" runat="server" Width="400" /></td></tr>
<tr><td>Project type</td><td><asp:Label id="lblProjectType" runat="server" /><asp:DropDownList id="lstProject" runat="server" Visible="false" /></td></tr>
<tr><td>Task type</td><td><asp:DropDownList id="lstRequestType" runat="server" /></td></tr>
<tr><td>Assigned to</td><td><asp:DropDownList id="lstAssignedTo" runat="server" /></td></tr>
<tr><td>Priority</td><td><asp:DropDownList id="lstPriority" runat="server">
<asp:ListItem>Low</asp:ListItem><asp:ListItem Selected="true">Normal</asp:ListItem><asp:ListItem>High</asp:ListItem></asp:DropDownList></td></tr>
<tr><td>Status</td><td><asp:DropDownList id="lstStatus" runat="server">
<asp:ListItem Value="0">0%</asp:ListItem><asp:ListItem Value="10">10%</asp:ListItem><asp:ListItem Value="20">20%</asp:ListItem>
<asp:ListItem Value="30">30%</asp:ListItem><asp:ListItem Value="40">40%</asp:ListItem><asp:ListItem Value="50">50%</asp:ListItem>
<asp:ListItem Value="60">60%</asp:ListItem><asp:ListItem Value="70">70%</asp:ListItem><asp:ListItem Value="80">80%</asp:ListItem>
<asp:ListItem Value="90">90%</asp:ListItem><asp:ListItem Value="100">100%</asp:ListItem></asp:DropDownList></td></tr>
<tr><td>Requestor</td><td><asp:Label id="lblRequestor" runat="server" /><asp:Label id="hdnRequestorEmail" runat="server" style="display:none" /></td></tr>
<tr><td>Request date</td><td><asp:Label id="lblRequestDate" runat="server" /></td></tr>
<tr><td>Due date</td><td><script><asp:Literal id="litReqDueDate" runat="server" /></script></td></tr>
<tr><td valign="top">Description</td><td><script><asp:Literal id="litRTB" runat="server" /></script></td></tr>
<tr><td valign="top">Note</td><td><script><asp:Literal id="litRTBNotes" runat="server" /></script></td></tr>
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
