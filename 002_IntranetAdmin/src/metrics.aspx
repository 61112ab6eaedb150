<%@ Page language="c#" Codebehind="data_metrics.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.data_metrics" %>
<html>
<head><title>Metrics</title></head>
<body>
<form id="Form1" method="post" runat="server">
<h3>Metrics</h3>
<asp:DataGrid id="dg" runat="server" AutoGenerateColumns="False" OnItemDataBound="SetItem" CellPadding="3">
<Columns>
<asp:BoundColumn DataField="MetricDesc" HeaderText="Metric" />
<asp:BoundColumn DataField="MetricGroup" HeaderText="Group" />
<asp:BoundColumn DataField="MetricType" HeaderText="Type" />
<asp:BoundColumn DataField="MetricValue" HeaderText="Value" />
<asp:BoundColumn DataField="Active" HeaderText="Active" />
<asp:TemplateColumn HeaderText="Access"><ItemTemplate><a href='metrics_access.aspx?ID=<%# DataBinder.Eval(Container.DataItem, "MetricID") %>&UserID=<%# Server.UrlEncode(Request["userid"] ?? "") %>'><%# DataBinder.Eval(Container.DataItem, "Restricted").ToString() == "Y" ? "Restricted" : "Public" %></a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn><ItemTemplate><a href='metrics_edit.aspx?ID=<%# DataBinder.Eval(Container.DataItem, "MetricID") %>&UserID=<%# Server.UrlEncode(Request["userid"] ?? "") %>'>Edit</a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn><ItemTemplate><a href='metrics.aspx?fn=delete&ID=<%# DataBinder.Eval(Container.DataItem, "MetricID") %>&UserID=<%# Server.UrlEncode(Request["userid"] ?? "") %>' onclick="return confirm('Delete this metric?')">Delete</a></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<br><asp:Button id="cmdAdd" runat="server" Text="Add Metric" />
</form>
</body>
</html>
