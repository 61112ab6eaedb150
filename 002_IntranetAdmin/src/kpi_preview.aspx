<%@ Page language="c#" Codebehind="kpi_preview.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.kpi_preview" %>
<html>
<head><title>KPI Preview</title></head>
<body>
<asp:Literal id="KPI" runat="server" />
</body>
</html>
