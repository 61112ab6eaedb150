<%@ Page language="c#" Codebehind="modQuickLinks.aspx.cs" AutoEventWireup="false" Inherits="Intranet.modQuickLinks" %>
<html>
<head><title>Quick Links</title></head>
<body>
<form id="Form1" method="post" runat="server">
<asp:Repeater id="rptQuickLinks" runat="server">
<ItemTemplate>
<div><font face="verdana" size="1"><a id="ql<%# DataBinder.Eval(Container.DataItem, "QuickLinkID") %>" target="_blank" href="<%# DataBinder.Eval(Container.DataItem, "QuickLinkURL") %>"><%# DataBinder.Eval(Container.DataItem, "QuickLinkDesc") %></a></font></div>
</ItemTemplate>
</asp:Repeater>
</form>
</body>
</html>
