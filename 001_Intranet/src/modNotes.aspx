<%@ Page language="c#" Codebehind="modNotes.aspx.cs" AutoEventWireup="false" Inherits="Intranet.modNotes" %>
<html>
<head><title>My Notes</title>
<script>
var uid = '<%= HttpUtility.JavaScriptStringEncode(Request["UserID"] ?? "") %>';
function editNote(id) { top.parent.fr_main.OpenDialogWin('Notes', 550, 450, uid, id, 'edit'); }
function deleteNote(id) { if (confirm('Delete this note?')) location.href = 'modNotes.aspx?fn=delete&ID=' + id + '&UserID=' + encodeURIComponent(uid); }
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<asp:DataGrid id="dgNotes" runat="server" AutoGenerateColumns="False" Width="100%" ShowHeader="False">
<Columns>
<asp:TemplateColumn><ItemTemplate>
<a href="javascript:editNote(<%# Eval("NoteID") %>)"><%# HttpUtility.HtmlEncode(Eval("NoteText").ToString()) %></a>
<br><small><%# Eval("NoteDate", "{0:g}") %></small>
</ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn><ItemTemplate><a href="javascript:deleteNote(<%# Eval("NoteID") %>)">Delete</a></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
</form>
</body>
</html>
