<%@ Page language="c#" Codebehind="license.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.license" %>
<html>
<head><title>License</title></head>
<body>
<form id="Form1" method="post" runat="server">
<h3>License</h3>
The number of users has reached the number your license allows. Enter a new license key:<br>
<asp:TextBox id="txtKey" runat="server" Columns="60" />
<input type="button" value="Submit" onclick="validateForm()">
<br><asp:Label id="lblError" runat="server" ForeColor="Red" Visible="false" />
<asp:Literal id="litJS" runat="server" />
</form>
</body>
</html>
