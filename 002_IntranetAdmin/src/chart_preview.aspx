<%@ Page language="c#" Codebehind="chart_preview.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.chart_preview" %>
<html>
<head><title>Preview</title></head>
<body>
<asp:Literal id="Charts" runat="server" />
</body>
</html>
