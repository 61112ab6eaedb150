<%@ Page language="c#" Codebehind="data_reports_edit.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.data_reports_edit" %>
<html>
<head><title>Edit Report</title></head>
<body>
<form id="Form1" method="post" runat="server" enctype="multipart/form-data">
<h3>Edit Report</h3>
<asp:RadioButton id="rdUpload" runat="server" GroupName="kind" AutoPostBack="True" Text="Upload a file" />
<asp:RadioButton id="rdLink" runat="server" GroupName="kind" AutoPostBack="True" Text="Link" />
<asp:RadioButton id="rdOLAP" runat="server" GroupName="kind" AutoPostBack="True" Text="OLAP cube" />
<asp:RadioButton id="rdBuild" runat="server" GroupName="kind" AutoPostBack="True" Text="Built report" />
<table id="rwUpload" runat="server"><tr><td>File</td><td><asp:Label id="lblSelectedFile" runat="server" /><br><input type="file" id="FileName" runat="server"></td></tr></table>
<table id="rwLink" runat="server"><tr><td>Link</td><td><input type="text" id="txtReportLink" runat="server" size="50"></td></tr></table>
<table id="rwOLAP" runat="server">
<tr><td>OLAP server</td><td><input type="text" id="txtOLAPServer" runat="server"></td></tr>
<tr><td>OLAP database</td><td><input type="text" id="txtOLAPDB" runat="server"></td></tr>
<tr><td>Cube</td><td><input type="text" id="txtOLAPCube" runat="server"></td></tr>
</table>
<table><tr id="rwBuild" runat="server"><td>A built report keeps the source chosen in the report wizard.</td></tr></table>
<table>
<tr><td>Name</td><td><asp:TextBox id="txtReportName" runat="server" Columns="50" MaxLength="255" /></td></tr>
<tr><td>Group</td><td><asp:TextBox id="txtReportGroup" runat="server" Columns="50" MaxLength="255" /></td></tr>
<tr><td valign="top">Description</td><td><asp:TextBox id="txtReportDesc" runat="server" TextMode="MultiLine" Rows="4" Columns="50" /></td></tr>
<tr><td>Active</td><td><asp:CheckBox id="chkActive" runat="server" /></td></tr>
<tr><td></td><td><asp:Button id="cmdSave" runat="server" Text="Save" /> <asp:Button id="cmdCancel" runat="server" Text="Cancel" /></td></tr>
</table>
</form>
</body>
</html>
