<%@ Page language="c#" Codebehind="dlgPMAttachments.aspx.cs" AutoEventWireup="false" Inherits="Intranet.dlgPMAttachments" %>
<html>
<head><title>Task Attachments</title>
<script>
function confirmDeleteAttachment(id){
	if (confirm('Delete this attachment?'))
		location.href = 'dlgPMAttachments.aspx?fn=deleteAttachment&AttachmentID=' + id + '&id=<%= HttpUtility.UrlEncode(Request["id"]) %>&UserID=<%= HttpUtility.UrlEncode(Request["UserID"]) %>';
}
</script>
</head>
<body>
<form id="Form1" method="post" enctype="multipart/form-data" runat="server">
<table>
<tr><td>Client</td><td><asp:Label id="lblClientName" runat="server" /></td></tr>
<tr><td>Project</td><td><asp:Label id="lblProjectName" runat="server" /></td></tr>
<tr><td>Task</td><td><asp:Label id="lblTaskDesc" runat="server" /></td></tr>
<tr id="rwDeliverable" runat="server" style="display:none"><td>Deliverable</td><td><asp:Label id="lblDeliverable" runat="server" /></td></tr>
</table>
<table><asp:Literal id="litAttachments" runat="server" /></table>
<table id="tblAttach" runat="server"><tr><td>
<input type="file" id="FileName1" runat="server"><br><input type="file" id="FileName2" runat="server"><br><input type="file" id="FileName3" runat="server"><br>
<input type="file" id="FileName4" runat="server"><br><input type="file" id="FileName5" runat="server"><br><input type="file" id="FileName6" runat="server"><br>
<input type="file" id="FileName7" runat="server"><br><input type="file" id="FileName8" runat="server"><br><input type="file" id="FileName9" runat="server"><br>
<input type="file" id="FileName10" runat="server"><br><input type="file" id="FileName11" runat="server"><br><input type="file" id="FileName12" runat="server"><br>
<input type="file" id="FileName13" runat="server"><br><input type="file" id="FileName14" runat="server"><br><input type="file" id="FileName15" runat="server">
</td></tr></table>
<asp:Button id="cmdSave" runat="server" Text="Save" /> <input type="button" value="Close" onclick="window.close()">
</form>
</body>
</html>
