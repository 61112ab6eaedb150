<%@ Page language="c#" Codebehind="quicklinks.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.content_quicklinks" %>
<html>
<head><title>Quick Links</title></head>
<body>
<form id="Form1" method="post" runat="server">
<h3>Quick Links</h3>
<asp:Button id="cmdAdd" runat="server" Text="Add Quick Link" />
<asp:DataGrid id="dg" runat="server" AutoGenerateColumns="False" Width="100%" Font-Names="Verdana" Font-Size="X-Small">
<Columns>
<asp:BoundColumn DataField="QuickLinkDesc" HeaderText="Description" />
<asp:BoundColumn DataField="QuickLinkURL" HeaderText="URL" />
<asp:HyperLinkColumn Text="Edit" DataNavigateUrlField="QuickLinkID" DataNavigateUrlFormatString="quicklinks_edit.aspx?id={0}" />
<asp:HyperLinkColumn Text="Access" DataNavigateUrlField="QuickLinkID" DataNavigateUrlFormatString="quicklinks_access.aspx?ID={0}" />
<asp:TemplateColumn><ItemTemplate><a href="quicklinks.aspx?fn=delete&amp;ID=<%# DataBinder.Eval(Container.DataItem, "QuickLinkID") %>" onclick="return confirm('Delete this quick link?')">Delete</a></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
</form>
</body>
</html>
