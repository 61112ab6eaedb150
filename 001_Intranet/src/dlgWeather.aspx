<%@ Page language="c#" Codebehind="dlgWeatherEdit.aspx.cs" AutoEventWireup="false" Inherits="Intranet.dlgWeatherEdit" %>
<html>
<head><title>Weather</title></head>
<body>
<form id="Form1" method="post" runat="server">
ZIP code <asp:TextBox id="txtZip" runat="server" Columns="10" /> <asp:Button id="cmdSave" runat="server" Text="Save" />
</form>
</body>
</html>
