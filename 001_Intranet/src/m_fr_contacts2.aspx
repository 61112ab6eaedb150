<%@ Page language="c#" Codebehind="m_fr_contacts2.aspx.cs" AutoEventWireup="false" Inherits="Intranet.m_fr_contacts2" %>
<html>
<head><title>Instant Messenger</title>
<script>
function qs(n){var m=new RegExp('[?&]'+n+'=([^&]*)','i').exec(location.search);return m?decodeURIComponent(m[1].replace(/\+/g,' ')):'';}
function OpenIM(sender,senderFName,friend,fname,lname){
	var w=window['c'+friend];
	if(w&&!w.closed){w.focus();return;}
	window['c'+friend]=window.open('WebMessenger/im_fr_conversation.aspx?SenderUserID='+encodeURIComponent(sender)+'&SenderFName='+encodeURIComponent(senderFName)+'&RecipientUserID='+encodeURIComponent(friend)+'&RecipientFName='+encodeURIComponent(fname)+'&RecipientLName='+encodeURIComponent(lname),'','width=420,height=380,resizable=yes');
}
</script>
<asp:Literal id="litJS" runat="server" /><asp:Literal id="litJS2" runat="server" />
</head>
<body <asp:Literal id="litBody" runat="server" />>
<form id="Form1" method="post" runat="server">
<input type="hidden" id="fname" runat="server" /><input type="hidden" id="lname" runat="server" />
<input type="hidden" id="senderuserid" runat="server" /><input type="hidden" id="senderfname" runat="server" />
<input type="hidden" id="recipientuserid" runat="server" />
<div id="divMain" style="display:none"></div>
<div id="msg1" style="display:none">Online</div>
<table id="tblContacts" width="100%"><tr><td><a href="#" onclick="openContacts();return false">Edit contacts</a> | <a href="#" onclick="IMOffline();return false">Go offline</a></td></tr></table>
<div id="contacts"><script>document.write('<iframe name="fr_contacts" id="fr_contacts" width="100%" height="260" frameborder="0" src="contacts.aspx'+location.search+'"></iframe>')</script></div>
</form>
<asp:Literal id="litSet" runat="server" /><asp:Literal id="tmpLit" runat="server" />
</body>
</html>
