<%@ Page language="c#" Codebehind="user_add.cs" AutoEventWireup="false" Inherits="IntranetAdmin.user_add" %>
<html>
<head><title>Add user</title></head>
<body>
<form id="Form1" method="post" runat="server">
<h3>Add user</h3>
<table>
<tr><td>User ID</td><td><asp:TextBox id="txtUserID" runat="server" /></td></tr>
<tr><td>First name</td><td><asp:TextBox id="txtFName" runat="server" /></td></tr>
<tr><td>Last name</td><td><asp:TextBox id="txtLName" runat="server" /></td></tr>
<tr><td>Title</td><td><asp:TextBox id="txtTitle" runat="server" /></td></tr>
<tr><td>Email</td><td><asp:TextBox id="txtEmail" runat="server" /></td></tr>
<tr><td>Phone</td><td><asp:TextBox id="txtPhone" runat="server" /></td></tr>
<tr><td>Active</td><td><asp:CheckBox id="chkActive" runat="server" Checked="True" /></td></tr>
<tr><td>Group</td><td><asp:DropDownList id="lstDepartment" runat="server" /> <asp:Button id="cmdNewGroup" runat="server" Text="New group" /></td></tr>
</table>
<asp:Button id="cmdSave" runat="server" Text="Save" /> <asp:Button id="cmdCancel" runat="server" Text="Cancel" />
</form>
</body>
</html>
