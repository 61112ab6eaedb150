<%@ Page language="c#" Codebehind="content_forms.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.content_forms" %>
<html>
<head><title>Company Forms</title></head>
<body>
<form id="Form1" method="post" runat="server">
<h3>Company Forms &amp; Documents</h3>
<asp:Button id="cmdAdd" runat="server" Text="Add Document" />
<asp:DataGrid id="dg" runat="server" AutoGenerateColumns="False" OnItemDataBound="SetItem" Width="100%" Font-Names="Verdana" Font-Size="X-Small">
<Columns>
<asp:BoundColumn DataField="DocumentName" HeaderText="Name" />
<asp:BoundColumn DataField="DocumentGroup" HeaderText="Group" />
<asp:BoundColumn DataField="DocumentDesc" HeaderText="Description" />
<asp:BoundColumn DataField="DocumentLoc" HeaderText="File" />
<asp:HyperLinkColumn Text="Edit" DataNavigateUrlField="DocumentID" DataNavigateUrlFormatString="content_forms_edit.aspx?DocumentID={0}" />
<asp:TemplateColumn><ItemTemplate><a href="companyforms.aspx?fn=delete&amp;ID=<%# DataBinder.Eval(Container.DataItem, "DocumentID") %>" onclick="return confirm('Delete this document?')">Delete</a></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
</form>
</body>
</html>
