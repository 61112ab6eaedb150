<%@ Page language="c#" Codebehind="fr_default.aspx.cs" AutoEventWireup="false" Inherits="Intranet.fr_default" %>
<html>
<head><title>Intranet</title></head>
<frameset rows="110,*" frameborder="0" border="0">
<frame name="fr_top" id="fr_top" scrolling="no" src="intranet_top.aspx?Key=<asp:Literal id="litTopKey" runat="server" />&UserID=<asp:Literal id="litTopID" runat="server" />&Colors=<asp:Literal id="litTopColors" runat="server" />">
<frame name="fr_main" id="fr_main" src="content_myviews.aspx?Key=<asp:Literal id="litMainKey" runat="server" />&UserID=<asp:Literal id="litMainID" runat="server" />&Colors=<%= litTopColors.Text %>">
</frameset>
</html>
