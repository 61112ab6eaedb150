<%@ Page language="c#" Codebehind="modContacts.aspx.cs" AutoEventWireup="false" Inherits="Intranet.modContacts" %>
<html>
<head><title>My Contacts</title>
<script>
var uid = '<%= HttpUtility.JavaScriptStringEncode(Request["UserID"] ?? "") %>';
function editContact(id) { top.parent.fr_main.OpenDialogWin('Contacts', 550, 450, uid, id, 'edit'); }
function deleteContact(id) { if (confirm('Delete this contact?')) location.href = 'modContacts.aspx?fn=delete&ID=' + id + '&UserID=' + encodeURIComponent(uid); }
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<asp:Literal id="litFavorites" runat="server" />
<asp:DataGrid id="dg" runat="server" AutoGenerateColumns="False" AllowSorting="True" OnSortCommand="dg_SortClick" Width="100%">
<Columns>
<asp:TemplateColumn HeaderText="Name" SortExpression="FName,LName"><ItemTemplate>
<a href="javascript:editContact(<%# Eval("ContactID") %>)"><%# HttpUtility.HtmlEncode(Eval("FName") + " " + Eval("LNAme")) %></a>
</ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="Phone" HeaderText="Phone" SortExpression="Phone" />
<asp:BoundColumn DataField="Mobile" HeaderText="Mobile" SortExpression="Mobile" />
<asp:BoundColumn DataField="Email" HeaderText="Email" SortExpression="Email" />
<asp:BoundColumn DataField="City" HeaderText="City" SortExpression="City" />
<asp:TemplateColumn><ItemTemplate><a href="javascript:deleteContact(<%# Eval("ContactID") %>)">Delete</a></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
</form>
</body>
</html>
