<%@ Page language="c#" Codebehind="content_announcements.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.content_announcements" %>
<html>
<head><title>Announcements</title></head>
<body>
<form id="Form1" method="post" runat="server">
<h3>Announcements</h3>
<asp:Button id="cmdAdd" runat="server" Text="Add Announcement" />
<asp:DataGrid id="dg" runat="server" AutoGenerateColumns="False" Width="100%" Font-Names="Verdana" Font-Size="X-Small">
<Columns>
<asp:BoundColumn DataField="AnnouncementDate" HeaderText="Date" DataFormatString="{0:d}" />
<asp:BoundColumn DataField="AnnouncementHeader" HeaderText="Heading" />
<asp:BoundColumn DataField="AnnouncementText" HeaderText="Text" />
<asp:HyperLinkColumn Text="Edit" DataNavigateUrlField="AnnouncementID" DataNavigateUrlFormatString="content_announcements_edit.aspx?id={0}" />
<asp:TemplateColumn><ItemTemplate><a href="announcements.aspx?fn=delete&amp;ID=<%# DataBinder.Eval(Container.DataItem, "AnnouncementID") %>" onclick="return confirm('Delete this announcement?')">Delete</a></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
</form>
</body>
</html>
