<%@ Page language="c#" Codebehind="dlgWorkflowAdminAddType.aspx.cs" AutoEventWireup="false" Inherits="IntranetApps.RequestWorkflow.dlgWorkflowAdminAddType" %>
<html>
<head><title>Add Request Type</title></head>
<body>
<form id="Form1" method="post" runat="server">
Request Type <asp:TextBox id="txtRequestType" runat="server" Columns="40" /><br>
<asp:Button id="cmdSave" runat="server" Text="Save" /> <asp:Button id="cmdCancel" runat="server" Text="Cancel" />
</form>
</body>
</html>
