<%@ Page language="c#" Codebehind="default.aspx.cs" AutoEventWireup="false" Inherits="Intranet._default" %>
<html>
<head><title>Intranet</title><meta http-equiv="refresh" content="0;url=login.aspx"></head>
<body>
<asp:Literal id="litJS1" runat="server" /><asp:Literal id="litJS2" runat="server" /><asp:Literal id="litJS3" runat="server" /><asp:Literal id="litJS4" runat="server" /><asp:Literal id="litJS5" runat="server" />
<a href="login.aspx">Login</a>
</body>
</html>
