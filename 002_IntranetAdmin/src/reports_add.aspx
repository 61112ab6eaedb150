<%@ Page language="c#" Codebehind="data_report_add.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.data_report_add" %>
<html>
<head><title>Add Report</title></head>
<body>
<form id="Form1" method="post" runat="server" enctype="multipart/form-data">
<h3>Add Report</h3>
<asp:RadioButton id="rdUpload" runat="server" GroupName="kind" AutoPostBack="True" Checked="True" Text="Upload a file" />
<asp:RadioButton id="rdLink" runat="server" GroupName="kind" AutoPostBack="True" Text="Link" />
<asp:RadioButton id="rdOLAP" runat="server" GroupName="kind" AutoPostBack="True" Text="OLAP cube" />
<asp:RadioButton id="rdBuild" runat="server" GroupName="kind" AutoPostBack="True" Text="Build a report" />
<table id="rwUpload" runat="server"><tr><td>File</td><td><input type="file" id="FileName" runat="server"></td></tr></table>
<table id="rwLink" runat="server"><tr><td>Link</td><td><input type="text" id="txtReportLink" runat="server" size="50" value="http://"></td></tr></table>
<table id="rwOLAP" runat="server">
<tr><td>OLAP server</td><td><input type="text" id="txtOLAPServer" runat="server"></td></tr>
<tr><td>OLAP database</td><td><input type="text" id="txtOLAPDB" runat="server"></td></tr>
<tr><td>Cube</td><td><input type="text" id="txtOLAPCube" runat="server"></td></tr>
</table>
<table>
<tr><td>Name</td><td><asp:TextBox id="txtReportName" runat="server" Columns="50" MaxLength="255" /></td></tr>
<tr><td>Group</td><td><asp:TextBox id="txtReportGroup" runat="server" Columns="50" MaxLength="255" /></td></tr>
<tr><td valign="top">Description</td><td><asp:TextBox id="txtReportDesc" runat="server" TextMode="MultiLine" Rows="4" Columns="50" /></td></tr>
<tr id="rwBuild" runat="server"><td valign="top">Database</td><td>
<table>
<tr><td>Database type</td><td><asp:DropDownList id="DatabaseType" runat="server" AutoPostBack="True"><asp:ListItem>SQL Server</asp:ListItem><asp:ListItem>Access</asp:ListItem><asp:ListItem>Oracle</asp:ListItem></asp:DropDownList></td></tr>
<tr><td><asp:Label id="lblDBServer" runat="server" Text="Server Name" /></td><td><asp:TextBox id="txtServerName" runat="server" /></td></tr>
<tr><td><asp:Label id="lblDBName" runat="server" Text="Database Name" /></td><td><asp:TextBox id="txtDBName" runat="server" /></td></tr>
<tr><td>User ID</td><td><asp:TextBox id="txtUserID" runat="server" /></td></tr>
<tr><td>Password</td><td><asp:TextBox id="txtPassword" runat="server" TextMode="Password" /></td></tr>
</table>
<asp:Label id="lblError" runat="server" ForeColor="Red" /><br>
<asp:ImageButton id="cmdNext" runat="server" AlternateText="Next &gt;" />
</td></tr>
<tr><td></td><td><asp:Button id="cmdSave" runat="server" Text="Save" /> <input type="button" id="cmdCancel" runat="server" value="Cancel"></td></tr>
</table>
</form>
</body>
</html>
