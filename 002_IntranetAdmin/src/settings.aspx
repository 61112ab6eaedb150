<%@ Page language="c#" Codebehind="settings.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.settings" %>
<html>
<head><title>Settings</title>
<script>
function blinkit(){var m=document.getElementById('lblMessage');if(!m)return;var n=0;var t=setInterval(function(){m.style.visibility=(m.style.visibility=='hidden')?'':'hidden';if(++n>5){clearInterval(t);m.style.visibility=''}},300)}
</script>
</head>
<body id="body" runat="server">
<form id="Form1" method="post" enctype="multipart/form-data" runat="server">
<h3>Settings</h3>
<table>
<tr><td>Company name</td><td><asp:TextBox id="CompanyName" runat="server" /></td></tr>
<tr><td>Tag line</td><td><asp:TextBox id="TagLine" runat="server" /></td></tr>
<tr><td>Custom logo</td><td><asp:CheckBox id="chkCustomLogo" runat="server" AutoPostBack="true" /></td></tr>
<tr><td><asp:Label id="lblLogoImage" runat="server" Text="Logo" /></td><td><asp:Literal id="Logo" runat="server" /></td></tr>
<tr><td><asp:Label id="UploadText" runat="server" Text="Upload logo" /></td><td><input type="file" id="FileName" runat="server" />
<asp:Button id="cmdChangeLogo" runat="server" Text="Upload" /></td></tr>
<tr><td>Instant messenger</td><td><asp:CheckBox id="chkIM" runat="server" /></td></tr>
<tr><td>NT authentication</td><td><asp:CheckBox id="chkNTAuthenticate" runat="server" /></td></tr>
</table>
<asp:Label id="lblMessage" runat="server" ForeColor="Red" />
<br><asp:Button id="cmdSave" runat="server" Text="Save" />
<asp:Literal id="litJS" runat="server" />
</form>
</body>
</html>
