<%@ Page language="c#" Codebehind="dlgFavoritesEdit.aspx.cs" AutoEventWireup="false" Inherits="Intranet.dlgFavoritesEdit" %>
<html>
<head><title>Favorites</title></head>
<body>
<form id="Form1" method="post" runat="server">
<asp:DataGrid id="dgFavorites" runat="server" AutoGenerateColumns="False" Width="100%">
<Columns>
<asp:TemplateColumn HeaderText="Favorite"><ItemTemplate>
<a href="<%# HttpUtility.HtmlAttributeEncode("dlgFavoritesAdd.aspx?fn=edit&ID=" + Eval("FavoriteID") + "&desc=" + HttpUtility.UrlEncode(Eval("FavoriteDesc").ToString()) + "&url=" + HttpUtility.UrlEncode(Eval("favoriteURL").ToString()) + "&UserID=" + HttpUtility.UrlEncode(Eval("UserID").ToString())) %>"><%# HttpUtility.HtmlEncode(Eval("FavoriteDesc").ToString()) %></a>
</ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="TrimmedFavoriteURL" HeaderText="URL" />
<asp:TemplateColumn><ItemTemplate>
<a href="<%# HttpUtility.HtmlAttributeEncode("dlgFavoritesEdit.aspx?fn=delete&FavoriteID=" + Eval("FavoriteID") + "&UserID=" + HttpUtility.UrlEncode(Eval("UserID").ToString())) %>">Delete</a>
</ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<asp:Button id="cmdAdd" runat="server" Text="Add Favorite" />
</form>
</body>
</html>
