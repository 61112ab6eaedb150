<%@ Page language="c#" Codebehind="forms.aspx.cs" AutoEventWireup="false" Inherits="Intranet.forms" %>
<html>
<head><title>Forms</title>
<script>
function toggle(row, img){
	var open = row.style.display == 'none';
	row.style.display = open ? '' : 'none';
	if (img) img.src = open ? 'graphics/minus9.gif' : 'graphics/plus9.gif';
}
function showhide(id, imgName){ toggle(document.getElementById(id), document.images[imgName]); }
function showhide2(row, img, header){ toggle(row, img); }
</script>
</head>
<body>
<asp:Literal id="litFormsAndDocs" runat="server" />
</body>
</html>
