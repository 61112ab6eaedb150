<%@ Page language="c#" Codebehind="dlgContactNotesDisplay.aspx.cs" AutoEventWireup="false" Inherits="Intranet.dlgContactNotesDisplay" %>
<html>
<head><title>Notes</title></head>
<body>
<form id="Form1" method="post" runat="server">
<h3><%= Server.HtmlEncode(Request["fname"] + " " + Request["lname"]) %></h3>
<asp:DataGrid id="dg" runat="server" AutoGenerateColumns="false" Width="100%" CellPadding="2">
<HeaderStyle BackColor="#e4e4e4" Font-Bold="true" />
<Columns>
<asp:BoundColumn DataField="NoteDate" HeaderText="Date" DataFormatString="{0:d}" />
<asp:TemplateColumn HeaderText="Note"><ItemTemplate><%# HttpUtility.HtmlEncode(DataBinder.Eval(Container.DataItem, "NoteText").ToString()) %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn><ItemTemplate><a href="dlgContactNotesDisplay.aspx?fn=delete&amp;ID=<%# DataBinder.Eval(Container.DataItem, "NoteID") %>&amp;UserID=<%# HttpUtility.UrlEncode(Request["UserID"]) %>&amp;cid=<%# HttpUtility.UrlEncode(Request["cid"]) %>&amp;fname=<%# HttpUtility.UrlEncode(Request["fname"]) %>&amp;lname=<%# HttpUtility.UrlEncode(Request["lname"]) %>" onclick="return confirm('Delete this note?')">Delete</a></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<asp:Button id="cmdAdd" runat="server" Text="Add Note" /> <asp:Button id="cmdClose" runat="server" Text="Close" />
</form>
</body>
</html>
