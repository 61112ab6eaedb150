<%@ Page language="c#" Codebehind="modApp5.aspx.cs" AutoEventWireup="false" Inherits="Intranet.modApp5" %>
<html>
<body style="margin:0">
<iframe src="<asp:Literal id="litAppSource" runat="server" />" width="100%" height="100%" frameborder="0"></iframe>
</body>
</html>
