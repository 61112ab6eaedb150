<%@ Page language="c#" Codebehind="photoalbum.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.content_photos" %>
<html>
<head><title>Photo Album</title></head>
<body>
<form id="Form1" method="post" runat="server">
<h3>Photo Album</h3>
<asp:Button id="cmdAdd" runat="server" Text="Add Photo" />
<asp:DataGrid id="dg" runat="server" AutoGenerateColumns="False" OnItemDataBound="SetItem" Width="100%" Font-Names="Verdana" Font-Size="X-Small">
<Columns>
<asp:BoundColumn DataField="PhotoName" HeaderText="Name" />
<asp:BoundColumn DataField="PhotoGroup" HeaderText="Group" />
<asp:BoundColumn DataField="PhotoDesc" HeaderText="Description" />
<asp:HyperLinkColumn Text="Edit" DataNavigateUrlField="PhotoID" DataNavigateUrlFormatString="photoalbum_edit.aspx?PhotoID={0}" />
<asp:TemplateColumn><ItemTemplate><a href="photoalbum.aspx?fn=delete&amp;ID=<%# DataBinder.Eval(Container.DataItem, "PhotoID") %>" onclick="return confirm('Delete this photo?')">Delete</a></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
</form>
</body>
</html>
