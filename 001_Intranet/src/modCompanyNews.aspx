<%@ Page language="c#" Codebehind="modCompanyNews.aspx.cs" AutoEventWireup="false" Inherits="Intranet.modCompanyNews" %>
<html>
<head><title>Company News</title></head>
<body>
<asp:Literal id="litNews" runat="server" />
</body>
</html>
