<%@ Page language="c#" Codebehind="modMgtReports.aspx.cs" AutoEventWireup="false" Inherits="Intranet.modMgtReports" %>
<html>
<head><title>Reports</title>
<script>
function ddrivetip(text){ var d = document.getElementById('tip'); d.innerHTML = text; d.style.display = ''; }
function hideddrivetip(){ document.getElementById('tip').style.display = 'none'; }
</script>
</head>
<body>
<div id="tip" style="display:none;position:absolute;right:5px;top:5px;background:lightyellow;border:1px solid gray;font-family:verdana;font-size:10px"></div>
<form id="Form1" method="post" runat="server">
<asp:DataGrid id="dg" runat="server" AutoGenerateColumns="False" OnItemDataBound="SetItem" Width="100%" BorderWidth="0" Font-Names="Verdana" Font-Size="XX-Small">
<Columns>
<asp:TemplateColumn><ItemTemplate>&nbsp;</ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn><ItemTemplate><a target="_blank" href="<%# Eval("ReportType").ToString() == "Document" ? "Reports/" + Server.UrlPathEncode(Eval("ReportURL").ToString()) : Eval("ReportType").ToString() == "OLAP" ? "view_report_olap.aspx?ReportID=" + Eval("ReportID") + "&UserID=" + Server.UrlEncode(Request["UserID"]) : Eval("ReportURL").ToString() %>"><%# Eval("ReportName") %></a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn><ItemTemplate><%# GetLastUpdatedDate(Eval("ReportType").ToString(), Eval("ReportURL").ToString()) %></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="ReportID" Visible="False" />
<asp:BoundColumn DataField="ReportGroup" Visible="False" />
<asp:BoundColumn DataField="ReportName" Visible="False" />
<asp:BoundColumn DataField="ReportDesc" Visible="False" />
</Columns>
</asp:DataGrid>
</form>
</body>
</html>
