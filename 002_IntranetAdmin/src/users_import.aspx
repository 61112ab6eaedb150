<%@ Page language="c#" Codebehind="m_import_users.cs" AutoEventWireup="false" Inherits="IntranetAdmin.m_import_users" %>
<html>
<head><title>Import users</title>
<script>
function blinkit(){var d=document.getElementById('divImporting');var n=0;var t=setInterval(function(){d.style.visibility=(d.style.visibility=='hidden')?'':'hidden';if(++n>20){clearInterval(t);d.style.visibility=''}},400)}
</script>
</head>
<body>
<form id="Form1" method="post" enctype="multipart/form-data" runat="server">
<h3>Import users</h3>
<div id="divMsg">A text file, one user a line: UserID,First name,Last name,Title,Email,Phone,Group<br>
<input type="file" id="FileName" runat="server" /> <input type="button" value="Import" onclick="validateForm()"></div>
<div id="divImporting" style="display:none">Importing...</div>
<asp:Label id="lblError" runat="server" ForeColor="Red" Text="The file could not be imported: choose a text file with seven fields a line." />
<asp:Label id="lblMaxUser" runat="server" ForeColor="Red" Text="The number of users has reached the number your license allows: the remaining users were not added." />
<br><asp:Label id="lblSuccessAdded" runat="server" />
<br><asp:Label id="lblSuccessUpdated" runat="server" />
<asp:Literal id="litJS" runat="server" />
</form>
</body>
</html>
