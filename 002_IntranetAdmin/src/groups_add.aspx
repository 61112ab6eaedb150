<%@ Page language="c#" Codebehind="group_add.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.group_add" %>
<html>
<head><title>Group</title></head>
<body>
<form id="Form1" method="post" runat="server">
Group <asp:TextBox id="txtDepartment" runat="server" />
<asp:Button id="cmdSave" runat="server" Text="Save" /> <asp:Button id="cmdCancel" runat="server" Text="Cancel" />
</form>
</body>
</html>
