<%@ Page language="c#" Codebehind="data_charts.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.data_charts" %>
<html>
<head><title>Charts</title></head>
<body>
<form id="Form1" method="post" runat="server">
<h3>Charts</h3>
<asp:DataGrid id="dg" runat="server" AutoGenerateColumns="False" OnItemDataBound="SetItem" CellPadding="3">
<Columns>
<asp:BoundColumn DataField="ChartName" HeaderText="Chart" />
<asp:BoundColumn DataField="ChartGroup" HeaderText="Group" />
<asp:BoundColumn DataField="ChartType" HeaderText="Type" />
<asp:BoundColumn DataField="Active" HeaderText="Active" />
<asp:BoundColumn DataField="LastUpdated" HeaderText="Last Updated" DataFormatString="{0:d}" />
<asp:TemplateColumn HeaderText="Access"><ItemTemplate><a href='charts_access.aspx?ID=<%# DataBinder.Eval(Container.DataItem, "ChartID") %>&key=<%# Server.UrlEncode(Request["key"] ?? "") %>&userid=<%# Server.UrlEncode(Request["userid"] ?? "") %>&vw=<%# Server.UrlEncode(Request["vw"] ?? "") %>'><%# DataBinder.Eval(Container.DataItem, "Restricted").ToString() == "Y" ? "Restricted" : "Public" %></a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn><ItemTemplate><a href='charts_edit.aspx?ID=<%# DataBinder.Eval(Container.DataItem, "ChartID") %>&key=<%# Server.UrlEncode(Request["key"] ?? "") %>&userid=<%# Server.UrlEncode(Request["userid"] ?? "") %>&vw=<%# Server.UrlEncode(Request["vw"] ?? "") %>'>Edit</a>
<a href='charts.aspx?fn=delete&ChartID=<%# DataBinder.Eval(Container.DataItem, "ChartID") %>&key=<%# Server.UrlEncode(Request["key"] ?? "") %>&userid=<%# Server.UrlEncode(Request["userid"] ?? "") %>&vw=<%# Server.UrlEncode(Request["vw"] ?? "") %>' onclick="return confirm('Delete this chart?')">Delete</a></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<br><asp:Button id="cmdAdd" runat="server" Text="Add Chart" />
</form>
</body>
</html>
