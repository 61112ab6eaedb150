<%@ Page language="c#" Codebehind="im_fr_conversation.aspx.cs" AutoEventWireup="false" Inherits="WebMessenger.im_fr_conversation" %>
<html>
<head><title>Conversation</title>
<asp:Literal id="litJS" runat="server" />
</head>
<body <asp:Literal id="litBody" runat="server" />>
<form name="frm" id="frm" method="post" runat="server">
<b><asp:Label id="lblUserToIM" runat="server" /></b>
<div id="contents" style="height:200px;overflow:auto;border:1px solid silver"></div>
<div id="divIcons" style="position:absolute;visibility:hidden">
<a href="#" onclick="document.getElementById('txtMessage').value+=':)';return false">:)</a> <a href="#" onclick="document.getElementById('txtMessage').value+=';)';return false">;)</a>
<a href="#" onclick="document.getElementById('txtMessage').value+=':(';return false">:(</a> <a href="#" onclick="document.getElementById('txtMessage').value+=':D';return false">:D</a></div>
<div id="divColors" style="position:absolute;visibility:hidden">
<a href="#" onclick="document.frm.txtColor.value='Black';return false">Black</a> <a href="#" onclick="document.frm.txtColor.value='Green';return false">Green</a>
<a href="#" onclick="document.frm.txtColor.value='Purple';return false">Purple</a></div>
<input type="hidden" name="txtColor" value="" />
<span id="bld" onclick="<asp:Literal id="litFontBoldClick" runat="server" />"><b>B</b></span>
<span id="itl" onclick="<asp:Literal id="litFontItalicClick" runat="server" />"><i>I</i></span>
<span id="und" onclick="<asp:Literal id="litFontUndLnClick" runat="server" />"><u>U</u></span>
<span onclick="<asp:Literal id="litFontColorClick" runat="server" />">Color</span>
<span onclick="<asp:Literal id="litIconClick" runat="server" />">:)</span>
<select id="fnt"><option>Verdana</option><option>Arial</option><option>Courier New</option></select>
<select id="fntSze"><option>2</option><option>1</option><option>3</option><option>4</option></select>
<br />
<input type="text" id="txtMessage" runat="server" size="40" onkeydown="if(event.keyCode==13){document.getElementById('send').click();return false}" />
<a href="#" id="send" onclick="<asp:Literal id="litSendMsg" runat="server" />;return false">Send</a>
<a href="#" onclick="<asp:Literal id="litBuzz" runat="server" />">Buzz</a>
<a href="#" onclick="savePage();return false">Save</a>
<iframe name="fr_send" width="0" height="0" frameborder="0"></iframe>
<iframe name="fr_receive" width="0" height="0" frameborder="0" src="im_conversation.aspx?from=<%= HttpUtility.UrlEncode(Request["RecipientUserID"]) %>&amp;to=<%= HttpUtility.UrlEncode(Request["SenderUserID"]) %>"></iframe>
</form>
<asp:Literal id="litJS2" runat="server" />
</body>
</html>
