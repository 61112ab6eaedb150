<%@ Page language="c#" Codebehind="weather.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.weather" %>
<html>
<head><title>Weather</title></head>
<body>
<form id="Form1" method="post" runat="server">
Postal code <asp:TextBox id="txtZip" runat="server" />
<asp:Button id="cmdSave" runat="server" Text="Save" />
</form>
</body>
</html>
