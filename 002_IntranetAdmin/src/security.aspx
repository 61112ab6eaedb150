<%@ Page language="c#" Codebehind="security.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.security" %>
<html>
<head><title>Security</title>
<script>
function showTab(name, tab){
	var tabs=['divAdminAccess','divDataAccess','divAdminPWD','divAppAccess'];
	for(var i=0;i<tabs.length;i++) document.getElementById(tabs[i]).style.display=(tabs[i]==name)?'':'none';
	document.getElementById('hdnTab').value=tab;
	document.getElementById('cmdSave').style.display=(tab=='AppAccess')?'none':'';
}
function setTabAdminAccess(){showTab('divAdminAccess','AdminAccess')}
function setTabDataAccess(){showTab('divDataAccess','DataAccess')}
function setTabAdminPWD(){showTab('divAdminPWD','ChangeAdminPWD')}
function setTabAppAccess(){showTab('divAppAccess','AppAccess')}
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<input type="hidden" id="hdnTab" runat="server" value="AdminAccess" />
<a href="#" onclick="setTabAdminAccess();return false">Admin rights</a> |
<a href="#" onclick="setTabDataAccess();return false">License keys</a> |
<a href="#" onclick="setTabAdminPWD();return false">Admin password</a> |
<a href="#" onclick="setTabAppAccess();return false">Applications</a>
<div id="divAdminAccess">
<p>Employee <asp:DropDownList id="lstEmployee" runat="server" AutoPostBack="true" /></p>
<p>May administer:<br>
<asp:CheckBox id="chkTabs" runat="server" Text="Tabs" /><br>
<asp:CheckBox id="chkAnnouncements" runat="server" Text="Announcements" /><br>
<asp:CheckBox id="chkNews" runat="server" Text="Company news" /><br>
<asp:CheckBox id="chkCalendar" runat="server" Text="Company calendar" /><br>
<asp:CheckBox id="chkDocuments" runat="server" Text="Documents" /><br>
<asp:CheckBox id="chkQuickLinks" runat="server" Text="Quick links" /><br>
<asp:CheckBox id="chkPhotoAlbum" runat="server" Text="Photo album" /><br>
<asp:CheckBox id="chkReports" runat="server" Text="Reports" /><br>
<asp:CheckBox id="chkCharts" runat="server" Text="Charts" /><br>
<asp:CheckBox id="chkKPI" runat="server" Text="KPI" /><br>
<asp:CheckBox id="chkMetrics" runat="server" Text="Metrics" /></p>
</div>
<div id="divDataAccess" style="display:none">
<p>License or module key <asp:TextBox id="txtKey" runat="server" Columns="60" /></p>
</div>
<div id="divAdminPWD" style="display:none">
<p>New administrator password <asp:TextBox id="txtNewAdminPWD" runat="server" TextMode="Password" /></p>
</div>
<div id="divAppAccess" style="display:none">
<p>Employee <asp:DropDownList id="lstAppEmployee" runat="server" /> Group <asp:DropDownList id="lstAppGroup" runat="server" /></p>
<asp:DataGrid id="dg" runat="server" AutoGenerateColumns="false">
<Columns>
<asp:BoundColumn DataField="appname" HeaderText="Application" />
<asp:BoundColumn DataField="appdesc" HeaderText="Description" />
<asp:BoundColumn DataField="appgroup" HeaderText="Group" />
<asp:HyperLinkColumn Text="Access" DataNavigateUrlField="appid" DataNavigateUrlFormatString="apps_access.aspx?ID={0}" />
</Columns>
</asp:DataGrid>
<asp:Button id="cmdAddNew" runat="server" Text="External applications" />
</div>
<asp:Button id="cmdSave" runat="server" Text="Save" />
<br><asp:Label id="lblError" runat="server" ForeColor="Red" Visible="false" />
<asp:Literal id="litSetTab" runat="server" />
</form>
</body>
</html>
