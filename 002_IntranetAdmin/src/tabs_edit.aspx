<%@ Page language="c#" Codebehind="tabs_edit.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.tabs_edit" %>
<html>
<head><title>Edit tab</title></head>
<body>
<form id="Form1" method="post" runat="server">
<h3>Edit tab</h3>
<p>Tab label <asp:TextBox id="txtTabLabel" runat="server" /></p>
<p><asp:RadioButton id="rdLink" runat="server" GroupName="TabType" AutoPostBack="true" Text="Link" />
<asp:Label id="lblLink" runat="server" Text="Address" /> <asp:TextBox id="txtTabLink" runat="server" Columns="50" /></p>
<p><asp:RadioButton id="rdDocRep" runat="server" GroupName="TabType" Text="Document repository" />
<asp:Label id="lblDocRep" runat="server" Text="Documents are added on the tab itself." /></p>
<p><asp:RadioButton id="rdContent" runat="server" GroupName="TabType" AutoPostBack="true" Text="Content page" />
<asp:Label id="lblContent" runat="server" Text="Edit the tab's page in the editor:" />
<asp:Button id="cmdLaunchEditor" runat="server" Text="Launch editor" /></p>
<asp:Button id="cmdSave" runat="server" Text="Save" />
</form>
</body>
</html>
