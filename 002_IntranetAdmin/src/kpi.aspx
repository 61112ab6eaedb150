<%@ Page language="c#" Codebehind="kpi.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.kpi" %>
<html>
<head><title>Key Performance Indicators</title></head>
<body>
<form id="Form1" method="post" runat="server">
<h3>Key Performance Indicators</h3>
<asp:DataGrid id="dg" runat="server" AutoGenerateColumns="False" OnItemDataBound="SetItem" CellPadding="3">
<Columns>
<asp:BoundColumn DataField="KPIName" HeaderText="KPI" />
<asp:BoundColumn DataField="KPIGroup" HeaderText="Group" />
<asp:BoundColumn DataField="KPIDesc" HeaderText="Description" />
<asp:BoundColumn DataField="Active" HeaderText="Active" />
<asp:TemplateColumn HeaderText="Access"><ItemTemplate><a href='kpi_access.aspx?ID=<%# DataBinder.Eval(Container.DataItem, "KPIID") %>&Key=<%# Server.UrlEncode(Request["key"] ?? "") %>&userid=<%# Server.UrlEncode(Request["userid"] ?? "") %>&vw=<%# Server.UrlEncode(Request["vw"] ?? "") %>'><%# DataBinder.Eval(Container.DataItem, "Restricted").ToString() == "Y" ? "Restricted" : "Public" %></a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn><ItemTemplate><a href='kpi_edit.aspx?ID=<%# DataBinder.Eval(Container.DataItem, "KPIID") %>&key=<%# Server.UrlEncode(Request["key"] ?? "") %>&userid=<%# Server.UrlEncode(Request["userid"] ?? "") %>&vw=<%# Server.UrlEncode(Request["vw"] ?? "") %>'>Edit</a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn><ItemTemplate><a href='kpi.aspx?fn=delete&ID=<%# DataBinder.Eval(Container.DataItem, "KPIID") %>&key=<%# Server.UrlEncode(Request["key"] ?? "") %>&userid=<%# Server.UrlEncode(Request["userid"] ?? "") %>&vw=<%# Server.UrlEncode(Request["vw"] ?? "") %>' onclick="return confirm('Delete this KPI?')">Delete</a></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<br><asp:Button id="cmdAdd" runat="server" Text="Add KPI" />
</form>
</body>
</html>
