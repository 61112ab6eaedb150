<%@ Page language="c#" Codebehind="modBulletinBoard.aspx.cs" AutoEventWireup="false" Inherits="Intranet.modBulletinBoard" %>
<html>
<head><title>Bulletin Board</title>
<script>
function viewMessage(id){
	window.open('message_view.aspx?MessageID=' + id + '&UserID=<%= HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(Request["UserID"] ?? "")) %>','','scrollbars=yes,resizable=yes,width=450,height=350');
}
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<asp:DataGrid id="dg" runat="server" AutoGenerateColumns="False" ShowHeader="False" Width="100%" BorderWidth="0" Font-Names="Verdana" Font-Size="XX-Small">
<Columns>
<asp:TemplateColumn>
<ItemTemplate><a href="" onclick="viewMessage('<%# DataBinder.Eval(Container.DataItem, "MessageID") %>');return false"><%# DataBinder.Eval(Container.DataItem, "Subject") %></a></ItemTemplate>
</asp:TemplateColumn>
<asp:BoundColumn DataField="Name" />
<asp:BoundColumn DataField="MessageDate" DataFormatString="{0:d}" />
</Columns>
</asp:DataGrid>
</form>
</body>
</html>
