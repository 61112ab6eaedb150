<%@ Page language="c#" Codebehind="modPhotoAlbum.aspx.cs" AutoEventWireup="false" Inherits="Intranet.modPhotoAlbum" %>
<html>
<head><title>Photo Album</title>
<script>
function popImage(src, desc){
	var w = window.open('', '', 'scrollbars=yes,resizable=yes,width=640,height=520');
	w.document.write('<html><head><title>' + desc + '</title></head><body><img src="' + src + '"><br>' + desc + '</body></html>');
	w.document.close();
}
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<asp:Literal id="litForms" runat="server" />
</form>
</body>
</html>
