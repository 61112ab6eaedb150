<%@ Page language="c#" Codebehind="dlgWorkflowAdmin.aspx.cs" AutoEventWireup="false" Inherits="IntranetApps.RequestWorkflow.dlgWorkflowAdmin" %>
<html>
<head><title>Request Types</title></head>
<body>
<form id="Form1" method="post" runat="server">
<asp:DataGrid id="dg" runat="server" AutoGenerateColumns="False">
<Columns>
<asp:BoundColumn DataField="RequestType" HeaderText="Request Type" />
<asp:TemplateColumn><ItemTemplate><a href='dlgWorkflowAdminEditType.aspx?id=<%# DataBinder.Eval(Container.DataItem, "id") %>&userid=<%# HttpUtility.UrlEncode(Request["UserID"] + "") %>'>Edit</a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn><ItemTemplate><a href='dlgWorkflowAdmin.aspx?fn=delete&ID=<%# DataBinder.Eval(Container.DataItem, "id") %>&UserID=<%# HttpUtility.UrlEncode(Request["UserID"] + "") %>' onclick="return confirm('Delete this request type?')">Delete</a></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<asp:Button id="cmdAdd" runat="server" Text="Add Request Type" /> <input type="button" value="Close" onclick="window.close()">
</form>
</body>
</html>
