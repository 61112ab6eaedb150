<%@ Page language="c#" Codebehind="dlgViewAdd.aspx.cs" AutoEventWireup="false" Inherits="Intranet.dlgViewAdd" %>
<html>
<head><title>Add View</title></head>
<body>
<form id="Form1" method="post" runat="server">
New view name: <asp:TextBox id="txtNewView" runat="server" />
<asp:Button id="cmdSave" runat="server" Text="Add" />
<input type="button" value="Cancel" onclick="window.close()">
</form>
</body>
</html>
