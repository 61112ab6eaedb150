<%@ Page language="c#" Codebehind="dlgPTemplates.aspx.cs" AutoEventWireup="false" Inherits="Intranet.dlgPTemplates" %>
<html>
<head><title>Project Templates</title>
<script>
function confirmDelete(id){
	if (confirm('Delete this project type and its task list?')) location.href = 'dlgPTemplates.aspx?fn=delete&ID=' + id + '&UserID=<%= HttpUtility.UrlEncode(Request["UserID"]) %>';
}
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<asp:DataGrid id="dg" runat="server" AutoGenerateColumns="false" Width="100%">
<Columns>
<asp:BoundColumn DataField="RequestType" HeaderText="Project Type" />
<asp:TemplateColumn><ItemTemplate><a href='dlgPMTemplatesEdit.aspx?id=<%# Eval("id") %>&amp;userid=<%# HttpUtility.UrlEncode(Request["UserID"]) %>'>Edit</a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn><ItemTemplate><a href="#" onclick="confirmDelete(<%# Eval("id") %>);return false">Delete</a></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<asp:Button id="cmdAdd" runat="server" Text="Add Project Type" /> <input type="button" value="Close" onclick="window.close()">
</form>
</body>
</html>
