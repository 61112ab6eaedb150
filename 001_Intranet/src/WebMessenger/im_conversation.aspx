<%@ Page language="c#" Codebehind="im_conversation.aspx.cs" AutoEventWireup="false" Inherits="WebMessenger.conversation" %>
<html>
<head>
<script>
function showMessages(){
	for(var i=1;i<=10;i++){var m=document.getElementById('Msg'+i);if(m.value!='')parent.addText(m.value);}
	setTimeout('location.href=location.href',2000);
}
</script>
</head>
<body onload="showMessages()">
<form id="Form1" method="post" runat="server">
<input type="text" id="Msg1" runat="server" style="display:none" /><input type="text" id="Msg2" runat="server" style="display:none" />
<input type="text" id="Msg3" runat="server" style="display:none" /><input type="text" id="Msg4" runat="server" style="display:none" />
<input type="text" id="Msg5" runat="server" style="display:none" /><input type="text" id="Msg6" runat="server" style="display:none" />
<input type="text" id="Msg7" runat="server" style="display:none" /><input type="text" id="Msg8" runat="server" style="display:none" />
<input type="text" id="Msg9" runat="server" style="display:none" /><input type="text" id="Msg10" runat="server" style="display:none" />
</form>
</body>
</html>
