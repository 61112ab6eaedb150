<%@ Page language="c#" Codebehind="content_companynews.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.content_companynews" %>
<html>
<head><title>Company News</title></head>
<body>
<form id="Form1" method="post" runat="server">
<h3>Company News</h3>
<asp:Button id="cmdAdd" runat="server" Text="Add News Item" />
<asp:DataGrid id="dg" runat="server" AutoGenerateColumns="False" Width="100%" Font-Names="Verdana" Font-Size="X-Small">
<Columns>
<asp:BoundColumn DataField="NewsDate" HeaderText="Date" DataFormatString="{0:d}" />
<asp:BoundColumn DataField="NewsText" HeaderText="News" />
<asp:HyperLinkColumn Text="Edit" DataNavigateUrlField="NewsID" DataNavigateUrlFormatString="content_companynews_edit.aspx?id={0}" />
<asp:TemplateColumn><ItemTemplate><a href="companynews.aspx?fn=delete&amp;ID=<%# DataBinder.Eval(Container.DataItem, "NewsID") %>" onclick="return confirm('Delete this news item?')">Delete</a></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
</form>
</body>
</html>
