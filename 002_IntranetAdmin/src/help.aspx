<%@ Page language="c#" Codebehind="help.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.help" %>
<html>
<head><title>Help</title></head>
<body>
<form id="Form1" method="post" runat="server">
<h3>Administration help</h3>
<ul>
<li><b>Settings</b>: company name, tag line and logo shown on the login page and the top bar; instant messenger and NT authentication.</li>
<li><b>Users and groups</b>: add, edit, import (a text file of lines UserID,First name,Last name,Title,Email,Phone,Group), delete users and reset their passwords; add and rename groups. New users get the administrator's modules and set their password at their first login.</li>
<li><b>Security</b>: which content each employee may administer, the administrator's password, license keys, and who may use the applications.</li>
<li><b>Tabs and views</b>: add a tab (a link, a document repository or an HTML page), edit it, and make tabs and views secure, open only to the employees you choose.</li>
<li><b>External applications</b>: the address each application module frames.</li>
</ul>
</form>
</body>
</html>
