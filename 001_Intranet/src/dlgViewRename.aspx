<%@ Page language="c#" Codebehind="dlgViewRename.aspx.cs" AutoEventWireup="false" Inherits="Intranet.view_rename" %>
<html>
<head><title>Rename View</title></head>
<body>
<form id="Form1" method="post" runat="server">
View name: <asp:TextBox id="txtNewView" runat="server" />
<asp:Button id="cmdSave" runat="server" Text="Rename" />
<input type="button" value="Cancel" onclick="window.close()">
</form>
</body>
</html>
