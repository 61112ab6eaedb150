<%@ Page language="c#" Codebehind="edit_olap_view.aspx.cs" AutoEventWireup="false" Inherits="Intranet.edit_olap_view" %>
<html>
<head><title>Edit OLAP View</title></head>
<body>
<b>OLAP views</b><br>
Views of an OLAP report are saved, renamed and deleted on the report itself (view_report_olap.aspx).
</body>
</html>
