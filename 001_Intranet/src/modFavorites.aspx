<%@ Page language="c#" Codebehind="modFavorites.aspx.cs" AutoEventWireup="false" Inherits="Intranet.modFavorites" %>
<html>
<head><title>My Favorites</title></head>
<body>
<form id="Form1" method="post" runat="server">
<asp:Literal id="litFavorites" runat="server" />
<asp:Repeater id="rptFavorites" runat="server">
<ItemTemplate><a target="_blank" href="<%# HttpUtility.HtmlAttributeEncode(Eval("FavoriteURL").ToString()) %>"><%# HttpUtility.HtmlEncode(Eval("FavoriteDesc").ToString()) %></a><br></ItemTemplate>
</asp:Repeater>
</form>
</body>
</html>
