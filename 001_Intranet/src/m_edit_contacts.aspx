<%@ Page language="c#" Codebehind="m_edit_contacts.aspx.cs" AutoEventWireup="false" Inherits="Intranet.m_edit_contacts" %>
<html>
<head><title>Contacts</title></head>
<body>
<form id="Form1" method="post" runat="server">
<table>
<asp:Repeater id="R1" runat="server"><ItemTemplate>
<tr><td><asp:CheckBox id="CheckBox1" runat="server" Checked='<%# IsSelected(DataBinder.Eval(Container.DataItem, "IsSelected")) %>' />
<input type="hidden" id="contactid" runat="server" value='<%# DataBinder.Eval(Container.DataItem, "UserID") %>' />
<%# Server.HtmlEncode(DataBinder.Eval(Container.DataItem, "FName") + " " + DataBinder.Eval(Container.DataItem, "LName")) %></td></tr>
</ItemTemplate></asp:Repeater>
</table>
<asp:Button id="cmdSave" runat="server" Text="Save" />
</form>
</body>
</html>
