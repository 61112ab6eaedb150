<%@ Page language="c#" Codebehind="contacts.aspx.cs" AutoEventWireup="false" Inherits="Intranet.contacts1" %>
<html>
<head>
<script>
function refresh(){location.reload();}
function talk(a){parent.OpenIM(parent.qs('SenderUserID'),parent.qs('SenderFname'),a.getAttribute('data-uid'),a.getAttribute('data-fname'),a.getAttribute('data-lname'));return false;}
</script>
<asp:Literal id="litJS" runat="server" />
</head>
<body onload="doLoad()">
<form id="Form1" method="post" runat="server">
<input type="hidden" id="fname" runat="server" /><input type="hidden" id="lname" runat="server" />
<input type="hidden" id="senderuserid" runat="server" /><input type="hidden" id="senderfname" runat="server" />
<input type="hidden" id="recipientuserid" runat="server" />
<table>
<asp:Repeater id="R1" runat="server"><ItemTemplate>
<tr><td><%# ShowStatus(DataBinder.Eval(Container.DataItem, "Online")) %>
<a href="#" onclick="return talk(this)" data-uid="<%# Server.HtmlEncode(DataBinder.Eval(Container.DataItem, "UserID").ToString()) %>" data-fname="<%# Server.HtmlEncode(DataBinder.Eval(Container.DataItem, "FName").ToString()) %>" data-lname="<%# Server.HtmlEncode(DataBinder.Eval(Container.DataItem, "LName").ToString()) %>"><%# Server.HtmlEncode(DataBinder.Eval(Container.DataItem, "FName") + " " + DataBinder.Eval(Container.DataItem, "LName")) %></a></td></tr>
</ItemTemplate></asp:Repeater>
</table>
</form>
<asp:Literal id="tmpLit" runat="server" />
</body>
</html>
