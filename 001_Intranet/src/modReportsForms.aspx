<%@ Page language="c#" Codebehind="modMgtReportsForms.aspx.cs" AutoEventWireup="false" Inherits="Intranet.modMgtReportsForms" %>
<html>
<head><title>Documents</title>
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
<asp:TemplateColumn><ItemTemplate><img src="graphics/tabs.gif" border="0" alt=""></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn><ItemTemplate><a target="_blank" href="<%# Eval("reporturl").ToString().StartsWith("http") ? Eval("reporturl") : "Reports/" + Eval("reporturl") %>"><%# Eval("reportname") %></a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn><ItemTemplate><%# GetLastUpdatedDate(Eval("ReportType").ToString(), Eval("reporturl").ToString()) %></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="reportid" Visible="False" />
<asp:BoundColumn DataField="ReportGroup" Visible="False" />
<asp:BoundColumn DataField="reportname" Visible="False" />
<asp:BoundColumn DataField="reportdesc" Visible="False" />
</Columns>
</asp:DataGrid>
</form>
</body>
</html>
