<%@ Page language="c#" Codebehind="reportsforms.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.reportsforms" %>
<html>
<head><title>Documents</title></head>
<body>
<form id="Form1" method="post" runat="server">
<h3>Documents &amp; Forms</h3>
<asp:Button id="cmdAdd" runat="server" Text="Add Document" />
<asp:DataGrid id="dg" runat="server" AutoGenerateColumns="False" OnItemDataBound="SetItem" Width="100%" Font-Names="Verdana" Font-Size="X-Small">
<Columns>
<asp:BoundColumn DataField="reportname" HeaderText="Name" />
<asp:BoundColumn DataField="reportgroup" HeaderText="Group" />
<asp:BoundColumn DataField="reportdesc" HeaderText="Description" />
<asp:BoundColumn DataField="reporturl" HeaderText="File / Link" />
<asp:HyperLinkColumn Text="Edit" DataNavigateUrlField="reportid" DataNavigateUrlFormatString="reportsforms_edit.aspx?ID={0}" />
<asp:HyperLinkColumn Text="Access" DataNavigateUrlField="reportid" DataNavigateUrlFormatString="reportforms-access.aspx?ID={0}" />
<asp:TemplateColumn><ItemTemplate><a href="reportsforms.aspx?fn=delete&amp;ID=<%# DataBinder.Eval(Container.DataItem, "reportid") %>" onclick="return confirm('Delete this document?')">Delete</a></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
</form>
</body>
</html>
