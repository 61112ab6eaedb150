<%@ Page language="c#" Codebehind="external_apps_edit.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.external_apps_edit" %>
<html>
<head><title>Edit external application</title></head>
<body>
<form id="Form1" method="post" runat="server">
<h3>External application <asp:Label id="lblAppNum" runat="server" /></h3>
<table>
<tr><td>Name</td><td><asp:TextBox id="txtName" runat="server" /></td></tr>
<tr><td>Description</td><td><asp:TextBox id="txtDesc" runat="server" /></td></tr>
<tr><td>Address</td><td><asp:TextBox id="txtURL" runat="server" Columns="60" /></td></tr>
<tr><td>Clear this application</td><td><asp:CheckBox id="chkClear" runat="server" AutoPostBack="true" /></td></tr>
</table>
<asp:Button id="cmdSave" runat="server" Text="Save" /> <asp:Button id="cmdCancel" runat="server" Text="Cancel" />
</form>
</body>
</html>
