<%@ Page language="c#" Codebehind="dlgNotes.aspx.cs" AutoEventWireup="false" Inherits="Intranet.dlgNotes" %>
<html>
<head><title>Notes</title></head>
<body>
<form id="Form1" method="post" runat="server">
<h3 id="headertext" runat="server"></h3>
<asp:TextBox id="txtNotes" runat="server" TextMode="MultiLine" Rows="10" Columns="60" /><br>
<asp:Button id="cmdSave" runat="server" Text="Save" />
<asp:Button id="cmdDelete" runat="server" Text="Delete" />
</form>
</body>
</html>
