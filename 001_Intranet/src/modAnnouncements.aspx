<%@ Page language="c#" Codebehind="modAnnouncements.aspx.cs" AutoEventWireup="false" Inherits="Intranet.modAnnouncements" %>
<html>
<head><title>Announcements</title></head>
<body>
<form id="Form1" method="post" runat="server">
<asp:Repeater id="dr1" runat="server">
<ItemTemplate>
<p id="a<%# DataBinder.Eval(Container.DataItem, "AnnouncementID") %>"><font face="verdana" size="1"><font color="green"><%# DataBinder.Eval(Container.DataItem, "AnnouncementDate", "{0:d}") %></font>
<b><%# DataBinder.Eval(Container.DataItem, "AnnouncementHeader") %></b><br>
<%# DataBinder.Eval(Container.DataItem, "AnnouncementText") %></font></p>
</ItemTemplate>
</asp:Repeater>
</form>
</body>
</html>
