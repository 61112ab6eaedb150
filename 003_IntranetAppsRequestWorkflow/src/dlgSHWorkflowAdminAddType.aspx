<%@ Page language="c#" Codebehind="dlgSHWorkflowAdminAddType.aspx.cs" AutoEventWireup="false" Inherits="IntranetApps.RequestWorkflow.dlgSHWorkflowAdminAddType" %>
<html>
<head><title>Add Request Type</title></head>
<body>
<form id="Form1" method="post" runat="server">
<table>
<tr><td>Request Type</td><td><asp:TextBox id="txtRequestType" runat="server" Columns="40" /></td></tr>
<tr><td>Important date 1</td><td><asp:TextBox id="txtDateLabel1" runat="server" Columns="40" /></td></tr>
<tr><td>Important date 2</td><td><asp:TextBox id="txtDateLabel2" runat="server" Columns="40" /></td></tr>
<tr><td>Important date 3</td><td><asp:TextBox id="txtDateLabel3" runat="server" Columns="40" /></td></tr>
<tr><td>Important date 4</td><td><asp:TextBox id="txtDateLabel4" runat="server" Columns="40" /></td></tr>
<tr><td>Important date 5</td><td><asp:TextBox id="txtDateLabel5" runat="server" Columns="40" /></td></tr>
</table>
<asp:Button id="cmdSave" runat="server" Text="Save" /> <asp:Button id="cmdCancel" runat="server" Text="Cancel" />
</form>
</body>
</html>
