<%@ Page language="c#" Codebehind="html_editor.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.html_editor" ValidateRequest="false" %>
<html>
<head><title>Tab content</title>
<script src="/stubs/editor.js"></script>
<script>
var FileWindow;
// the image dialog: its first field takes the picture's address, which IntranetOnlineAdmin/OpenFile.aspx fills in after an upload
function insertImage(){
	FileWindow=window.open('','FileWindow','width=450,height=150');
	FileWindow.document.write('<html><body><form><input type="text" name="src" size="45"><br>' +
		'<input type="button" value="Upload..." onclick="FileWindow=window;window.open(\'/IntranetAdmin/IntranetOnlineAdmin/OpenFile.aspx\',\'\',\'width=400,height=150\')"> ' +
		'<input type="button" value="Insert" onclick="opener.addImage(document.forms[0].src.value);window.close()"></form></body></html>');
	FileWindow.document.close();
}
function addImage(src){
	if(src=='') return;
	var area=document.getElementById('richEdit0_area');
	area.innerHTML+='<img src="'+src.replace(/"/g,'&quot;')+'">';
	rtoStore();
}
function storeContent(){rtoStore();document.getElementById('elm1').value=document.getElementById('richEdit0').value;return true}
</script>
</head>
<body>
<form id="Form1" method="post" runat="server" onsubmit="return storeContent()">
<textarea id="elm1" runat="server" style="display:none"></textarea>
<input type="button" value="Image" onclick="insertImage()">
<script>new EDITOR(700,'white',400).create(document.getElementById('elm1').value);</script>
<br><asp:Button id="cmdSave" runat="server" Text="Save" />
<input type="button" id="cmdPreview" runat="server" value="Preview" />
</form>
</body>
</html>
