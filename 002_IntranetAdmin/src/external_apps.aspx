<%@ Page language="c#" Codebehind="external_apps.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.external_apps" %>
<html>
<head><title>External applications</title></head>
<body>
<form id="Form1" method="post" runat="server">
<h3>External applications</h3>
<asp:DataGrid id="dg" runat="server" AutoGenerateColumns="false" OnItemDataBound="SetItem">
<Columns>
<asp:BoundColumn DataField="appid" HeaderText="Module" />
<asp:BoundColumn DataField="appname" HeaderText="Name" />
<asp:BoundColumn DataField="appdesc" HeaderText="Description" />
<asp:BoundColumn DataField="appgroup" HeaderText="Group" />
<asp:HyperLinkColumn Text="Edit" DataNavigateUrlField="appid" DataNavigateUrlFormatString="external_apps_edit.aspx?ID={0}" />
<asp:BoundColumn DataField="appurl" HeaderText="Address" />
</Columns>
</asp:DataGrid>
<asp:Button id="cmdBack" runat="server" Text="Back" />
</form>
</body>
</html>
