<%@ Page language="c#" Codebehind="content_myviews.aspx.cs" AutoEventWireup="false" Inherits="Intranet.content_myviews" EnableViewState="false" %>
<html>
<head><title>My Views</title>
<style>img[name^=resizehandle_] { background: gray; cursor: nw-resize }</style>
<script src="/stubs/wz_dragdrop.js"></script>
<script>
// the generated script and the modules' dialogs reach the module frames as document.frames['fr_<PortalName>']
document.frames = window.frames;
var dialogOpen = false, menuChanged = false;
function openDialog() { dialogOpen = true; }
function closeDialog() { dialogOpen = false; }
function arg(name) {
	var m = new RegExp('[?&]' + name + '=([^&]*)', 'i').exec(location.search);
	return m ? m[1] : '';
}
// layout saves: set_mod.aspx?fn=add|delete|update&mod=<PortalName>&viewID=&userID=&Key=[&x&y&h&w]
// (the menu's click reloads the workspace, so adding or removing waits for the save)
function setMod(query, wait) {
	var r = new XMLHttpRequest();
	r.open('GET', 'set_mod.aspx?' + query + '&viewID=' + document.frm.vw1.value + '&userID=' + arg('UserID') + '&Key=' + arg('Key'), !wait);
	r.send();
}
// Portals menu: adds the module to the view (or takes it out)
function showhide(img, mod) {
	var add = img.src.indexOf('unchecked') >= 0;
	setMod('fn=' + (add ? 'add' : 'delete') + '&mod=' + mod, true);
	img.src = add ? 'graphics/checked1.gif' : 'graphics/unchecked1.gif';
	if (dd.elements[mod]) dd.elements[mod].moveTo(add ? 350 : -600, add ? 30 : 10);
	menuChanged = true;
}
function closePortalsMenu() {
	if (menuChanged) { menuChanged = false; document.frm.submit(); }
}
// a resize handle dragged: its window follows; a window dropped: its place and size are saved
function my_DragFunc() {
	var o = dd.obj;
	if (o.name.indexOf('resizehandle_') != 0) return;
	var n = o.name.substring(13), w = dd.elements[n];
	w.resizeTo(o.x + o.w + 2 - w.x, o.y + o.h - w.y);
	document.getElementById('c' + n).style.height = (w.h - 30) + 'px';
}
function my_DropFunc() {
	var n = dd.obj.name.replace('resizehandle_', ''), w = dd.elements[n];
	setMod('fn=update&mod=' + n + '&x=' + w.x + '&y=' + w.y + '&h=' + (w.h + 2) + '&w=' + w.w);
}
</script>
</head>
<body <asp:Literal id="litAdminStuff1" runat="server" />>
<form id="frm" method="post" runat="server">
<input type="hidden" id="vw1" runat="server" />
<asp:Literal id="jsOpenViewWin" runat="server" />
<asp:Literal id="jsDivSet" runat="server" />
<asp:Literal id="modMenu" runat="server" />
<iframe id="DivShim" src="blank.html" frameborder="0" scrolling="no" style="position:absolute;display:none"></iframe>
<table id="tblInstructions" runat="server"><tr><td>This view has no modules yet: open the Portals menu in the top bar and tick the modules to show.</td></tr></table>
<asp:Literal id="modContent" runat="server" />
<div style="display:none"><asp:Calendar id="Calendar1" runat="server" OnDayRender="Calendar1_DayRender" /></div>
</form>
<script>
<asp:Literal id="modInit" runat="server" />;
<asp:Literal id="modInit2" runat="server" />
</script>
</body>
</html>
