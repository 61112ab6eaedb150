<%@ Page language="c#" Codebehind="data_reports.cs.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.data_reports" %>
<html>
<head><title>Reports</title></head>
<body>
<form id="Form1" method="post" runat="server">
<h3>Management Reports</h3>
<asp:DataGrid id="dg" runat="server" AutoGenerateColumns="False" OnItemDataBound="SetItem" CellPadding="3" Font-Names="Verdana" Font-Size="X-Small">
<Columns>
<asp:BoundColumn DataField="ReportName" HeaderText="Report" />
<asp:BoundColumn DataField="ReportGroup" HeaderText="Group" />
<asp:BoundColumn DataField="ReportDesc" HeaderText="Description" />
<asp:BoundColumn DataField="ReportURL" HeaderText="File / Link" />
<asp:TemplateColumn HeaderText="Access"><ItemTemplate><a href='reports_access.aspx?ID=<%# DataBinder.Eval(Container.DataItem, "ReportID") %>&userid=<%# Server.UrlEncode(Request["userid"] ?? "") %>'><%# DataBinder.Eval(Container.DataItem, "Restricted").ToString() == "Y" ? "Restricted" : "Public" %></a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn><ItemTemplate><a href='data_reports_edit.aspx?ID=<%# DataBinder.Eval(Container.DataItem, "ReportID") %>&userid=<%# Server.UrlEncode(Request["userid"] ?? "") %>'>Edit</a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn><ItemTemplate><a href='reports.aspx?fn=delete&ReportID=<%# DataBinder.Eval(Container.DataItem, "ReportID") %>&userid=<%# Server.UrlEncode(Request["userid"] ?? "") %>' onclick="return confirm('Delete this report?')">Delete</a></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<br><asp:Button id="cmdAdd" runat="server" Text="Add Report" />
</form>
</body>
</html>
