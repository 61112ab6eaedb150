<%@ Page language="c#" Codebehind="intranet_top.aspx.cs" AutoEventWireup="false" Inherits="Intranet.intranet_top" %>
<html>
<head><title>Intranet</title>
<style>body, td { font: 12px arial }</style>
<script>
var curTab = 'Tab_MyViews';
function arg(name) {
	var m = new RegExp('[?&]' + name + '=([^&]*)', 'i').exec(location.search);
	return m ? m[1] : '';
}
function keys() { return 'Key=' + arg('Key') + '&Colors=' + arg('Colors') + '&UserID=' + arg('UserID'); }
function send(url) { var r = new XMLHttpRequest(); r.open('GET', url, true); r.send(); }
function markTab(id) {
	var t = document.getElementById(curTab);
	if (t) t.style.fontWeight = '';
	curTab = id;
	t = document.getElementById(id);
	if (t) t.style.fontWeight = 'bold';
	document.getElementById('views').style.visibility = id == 'Tab_MyViews' ? '' : 'hidden';
}
function setTab(id, url) {
	markTab(id);
	parent.fr_main.location = url;
}
function setView(id) {
	var a = document.getElementById('views').getElementsByTagName('a');
	for (var i = 0; i < a.length; i++) {
		a[i].style.fontWeight = a[i].id == 'v_' + id ? 'bold' : '';
		a[i].getElementsByTagName('img')[0].src = a[i].id == 'v_' + id ? 'graphics/view_on2.gif' : 'graphics/view_off2b.gif';
	}
}
function adminMsg() {
	return '<b>Help:</b> click a tab to open it, a view to switch the workspace; drag a module window by its title, resize it by its corner.';
}
function adminHelp(show) {
	send('set_adm.aspx?Key=' + arg('Key') + '&UserID=' + arg('UserID') + '~' + show);
	document.getElementById('tblAdmin2').style.visibility = show == 'y' ? '' : 'hidden';
	document.getElementById('helpopen').style.display = show == 'y' ? 'none' : '';
	document.getElementById('helpclose').style.display = show == 'y' ? '' : 'none';
}
function setColor(c) {
	send('set_color.aspx?' + keys() + '&rColor=' + c);
	document.getElementById('HeaderTable').bgColor = '#' + c;
}
function adminWin(page, more) {
	window.open('/IntranetAdmin/' + page + '.aspx?' + keys() + (more || ''), '', 'scrollbars=yes,resizable=yes,width=700,height=550');
	return false;
}
function viewWin(dlg) { parent.fr_main.winViewDlgOpen(dlg); return false; }
function tabWin(page) {
	if (curTab != 'Tab_MyViews') adminWin(page, '&TabID=' + curTab);
	return false;
}
function deleteTab() {
	if (curTab != 'Tab_MyViews' && confirm('Delete this tab?'))
		location = 'intranet_top.aspx?' + keys() + '&fn=deleteTab&TabID=' + curTab;
	return false;
}
function portalsMenu() {
	parent.fr_main.focus();
	parent.fr_main.DivSetVisible('PortalsMenu', true);
	return false;
}
function openIM() {
	window.open('m_fr_contacts2.aspx?SenderUserID=' + arg('UserID') + '&SenderFname=' + encodeURIComponent(document.getElementById('fname').innerText), '', 'resizable=yes,width=260,height=450');
}
</script>
</head>
<body style="margin:0">
<form id="Form1" method="post" runat="server">
<input type="hidden" id="hdnSetTab" runat="server" />
<table id="HeaderTable" runat="server" width="100%" cellpadding="0" cellspacing="0">
<tr>
<td nowrap valign="top">
<table cellpadding="0" cellspacing="0"><tr>
<td valign="<asp:Literal id="LogoAlign" runat="server" />"><div style="<asp:Literal id="LogoAlignPos" runat="server" />"><asp:Literal id="imgLogo" runat="server" /></div></td>
<td><asp:Label id="CompanyNameShdw" runat="server" style="display:none" /><b><asp:Label id="CompanyName" runat="server" /></b><br>
<asp:Label id="CompanyTag" runat="server" /></td>
</tr></table>
</td>
<td valign="top" align="right">
<table cellpadding="0" cellspacing="0">
<tr><td align="right" nowrap>Welcome, <asp:Label id="lblUserName" runat="server" /><span id="fname" style="display:none"><asp:Literal id="FName" runat="server" /></span>
<img id="imgIM" runat="server" src="graphics/im.gif" alt="Messenger" style="cursor:pointer" onclick="openIM()">
<span id="divSetColor" runat="server">Colour:
<a href="" onclick="setColor('336699');return false" style="background:#336699">&nbsp;&nbsp;&nbsp;</a>
<a href="" onclick="setColor('669933');return false" style="background:#669933">&nbsp;&nbsp;&nbsp;</a>
<a href="" onclick="setColor('993333');return false" style="background:#993333">&nbsp;&nbsp;&nbsp;</a>
<a href="" onclick="setColor('666666');return false" style="background:#666666">&nbsp;&nbsp;&nbsp;</a></span></td></tr>
<tr><td align="right" nowrap><div id="divAdminFunctions" runat="server">Admin:
<a href="" onclick="return adminWin('settings')">Settings</a> |
<a href="" onclick="return adminWin('security')">Security</a> |
<a href="" onclick="return adminWin('users_groups')">Users &amp; Groups</a> |
<a href="" onclick="return adminWin('tabs2')">Tabs</a> |
<a href="" onclick="return adminWin('external_apps')">External Apps</a> |
<a href="" onclick="return adminWin('admin_query')">SQL</a> |
<a href="" onclick="return adminWin('license')">License</a> |
<a href="" onclick="return adminWin('help')">Help</a></div></td></tr>
<tr id="tabedit" runat="server"><td align="right" nowrap>Tab:
<a href="" onclick="return tabWin('tabs_edit')">Edit</a>
<span id="litTabSecurity" runat="server"><a href="" onclick="return tabWin('tabs_security')">Security</a></span>
<a href="" onclick="return deleteTab()">Delete</a>
<span id="divAddTab" runat="server"><a href="" onclick="return adminWin('tabs_add')">Add tab</a></span>
<span id="divAddTabUser" runat="server"><a href="" onclick="return adminWin('tabs_add')">Add tab</a></span></td></tr>
</table>
</td>
<td valign="top" width="240">
<div id="info" runat="server" style="height:48px;overflow:hidden;">
<span id="helpclose" runat="server"><a href="" onclick="adminHelp('n');return false">Hide help</a></span>
<span id="helpopen" runat="server" style="display:none;"><a href="" onclick="adminHelp('y');return false">Show help</a></span>
<table id="tblAdmin2" runat="server" cellpadding="0" cellspacing="0"><tr><td><div id="infobox" style="font-size:10px"></div></td></tr></table>
</div>
</td>
</tr>
</table>
<table cellpadding="1" cellspacing="0" width="100%"><tr>
<td id="Tab_MyViews" runat="server" nowrap style="border-bottom:1px solid black;font-weight:bold"><a class="TabText" href="">My Views</a></td>
<asp:Literal id="Tabs" runat="server" />
<td width="100%" style="border-bottom:1px solid black">&nbsp;</td>
</tr></table>
<table id="tblViewsRow" runat="server" width="100%" cellpadding="0" cellspacing="0">
<tr><td>
<table cellpadding="0" cellspacing="0"><tr>
<td nowrap><div id="views"><asp:Label id="lblMyViews" runat="server" Text="Views:" /><asp:Literal id="MyViews" runat="server" /></div></td>
<td id="tdEditViews" runat="server" nowrap>|
<a href="" onclick="return viewWin('ViewAdd')">Add view</a>
<a href="" onclick="return viewWin('ViewRename')">Rename view</a>
<a href="" onclick="return viewWin('ViewDelete')">Delete view</a>
<a href="" onclick="return viewWin('ViewSave')">Publish layout</a>
<a href="" onclick="return adminWin('view_security', '&ViewID=' + parent.fr_main.document.frm.vw1.value)">View security</a></td>
<td id="tdPortalsMenu" runat="server" nowrap>| <a href="" onclick="return portalsMenu()">Portals</a></td>
</tr></table>
</td></tr>
</table>
</form>
<script>
document.getElementById('infobox').innerHTML = adminMsg();
var setTabName = document.getElementById('hdnSetTab').value;
if (setTabName) markTab(setTabName);
</script>
</body>
</html>
