<%@ Page language="c#" Codebehind="tabs_add.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.tabs_add" %>
<html>
<head><title>Add tab</title></head>
<body>
<form id="Form1" method="post" runat="server">
<h3>Add tab</h3>
<p>Tab label <asp:TextBox id="txtTabLabel" runat="server" /></p>
<p><asp:RadioButton id="rdLink" runat="server" GroupName="TabType" AutoPostBack="true" Checked="true" Text="Link" />
<asp:Label id="lblLink" runat="server" Text="Address" /> <asp:TextBox id="txtTabLink" runat="server" Columns="50" /></p>
<p><asp:RadioButton id="rdDocRep" runat="server" GroupName="TabType" AutoPostBack="true" Text="Document repository" />
<asp:Label id="lblDocRep1" runat="server" Enabled="false" Text="A tab where employees share documents." />
<asp:Label id="lblDocRep2" runat="server" Enabled="false" Text="Documents are added on the tab itself." /></p>
<p><asp:RadioButton id="rdContent" runat="server" GroupName="TabType" AutoPostBack="true" Text="Content page" />
<asp:Label id="lblContent" runat="server" Enabled="false" Text="Write the tab's page in the editor:" />
<asp:Button id="cmdLaunchEditor" runat="server" Enabled="false" Text="Launch editor" /></p>
<div id="secAdmin" runat="server">
<p><asp:RadioButton id="rdTabPublic" runat="server" GroupName="TabSecurity" Checked="true" Text="Public" />
<asp:RadioButton id="rdTabSecure" runat="server" GroupName="TabSecurity" Text="Secure (set who may see it with Tab security)" /></p>
</div>
<div id="secUser" runat="server"><p>Group: <asp:Literal id="litGroupDesc" runat="server" /></p></div>
<asp:Button id="cmdSave" runat="server" Text="Save" />
</form>
</body>
</html>
