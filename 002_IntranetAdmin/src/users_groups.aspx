<%@ Page language="c#" Codebehind="users_groups.cs" AutoEventWireup="false" Inherits="IntranetAdmin.users_groups" %>
<html>
<head><title>Users and groups</title>
<script>
function setTabUsers(){document.getElementById('divUsers').style.display='';document.getElementById('divGroups').style.display='none'}
function setTabGroups(){document.getElementById('divUsers').style.display='none';document.getElementById('divGroups').style.display=''}
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<a href="#" onclick="setTabUsers();return false">Users</a> | <a href="#" onclick="setTabGroups();return false">Groups</a>
<div id="divUsers">
<asp:Button id="cmdAdd" runat="server" Text="Add user" /> <asp:Button id="cmdImport" runat="server" Text="Import users" />
<asp:DataGrid id="dgUsers" runat="server" AutoGenerateColumns="false">
<Columns>
<asp:HyperLinkColumn DataTextField="UserID2" DataNavigateUrlField="UserID" DataNavigateUrlFormatString="user_edit.aspx?UserID={0}" HeaderText="User ID" />
<asp:BoundColumn DataField="FName" HeaderText="First name" />
<asp:BoundColumn DataField="LName" HeaderText="Last name" />
<asp:BoundColumn DataField="GroupDesc" HeaderText="Group" />
<asp:BoundColumn DataField="Email" HeaderText="Email" />
<asp:BoundColumn DataField="Phone" HeaderText="Phone" />
<asp:BoundColumn DataField="Active" HeaderText="Active" />
<asp:HyperLinkColumn Text="Reset password" DataNavigateUrlField="UserID" DataNavigateUrlFormatString="users_groups.aspx?fn=reset&amp;UserID={0}" />
<asp:HyperLinkColumn Text="Delete" DataNavigateUrlField="UserID" DataNavigateUrlFormatString="users_groups.aspx?fn=deleteUser&amp;UserID={0}" />
</Columns>
</asp:DataGrid>
</div>
<div id="divGroups" style="display:none">
<asp:Button id="cmdAddGroup" runat="server" Text="Add group" />
<asp:DataGrid id="dgGroups" runat="server" AutoGenerateColumns="false">
<Columns>
<asp:HyperLinkColumn DataTextField="GroupDesc" DataNavigateUrlField="GroupID" DataNavigateUrlFormatString="group_edit.aspx?GroupID={0}" HeaderText="Group" />
<asp:HyperLinkColumn Text="Delete" DataNavigateUrlField="GroupID" DataNavigateUrlFormatString="users_groups.aspx?fn=deleteGroup&amp;GroupID={0}&amp;show=groups" />
</Columns>
</asp:DataGrid>
</div>
<asp:Literal id="litSetTab" runat="server" />
</form>
</body>
</html>
