<%@ Page language="c#" Codebehind="documents.aspx.cs" AutoEventWireup="false" Inherits="Intranet.documents" %>
<html>
<head><title>Documents</title></head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Literal id="litName" runat="server" /></h3>
<asp:Button id="cmdAdd" runat="server" Text="Add Document" />
<asp:DataGrid id="dg" runat="server" AutoGenerateColumns="false" OnItemDataBound="SetItem" Width="100%" CellPadding="3">
<HeaderStyle BackColor="#e4e4e4" Font-Bold="true" />
<Columns>
<asp:TemplateColumn HeaderText="Document"><ItemTemplate><a href="Documents/<%# HttpUtility.UrlPathEncode(DataBinder.Eval(Container.DataItem, "reporturl").ToString()) %>" target="_blank"><%# DataBinder.Eval(Container.DataItem, "reportname") %></a></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="reportgroup" Visible="false" />
<asp:TemplateColumn HeaderText="Description"><ItemTemplate><%# DataBinder.Eval(Container.DataItem, "reportdesc") %></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="reporturl" HeaderText="File" />
<asp:BoundColumn DataField="lastupdated" HeaderText="Updated" DataFormatString="{0:d}" />
<asp:TemplateColumn><ItemTemplate><a href="documents_checkin.aspx?id=<%# DataBinder.Eval(Container.DataItem, "reportid") %>&amp;p=<%# HttpUtility.UrlEncode(Request["p"]) %>&amp;n=<%# HttpUtility.UrlEncode(DataBinder.Eval(Container.DataItem, "reportname").ToString()) %>&amp;g=<%# HttpUtility.UrlEncode(DataBinder.Eval(Container.DataItem, "reportgroup").ToString()) %>">Check in</a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn><ItemTemplate><a href="documents.aspx?fn=delete&amp;ID=<%# DataBinder.Eval(Container.DataItem, "reportid") %>&amp;p=<%# HttpUtility.UrlEncode(Request["p"]) %>" onclick="return confirm('Delete this document?')">Delete</a></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="reportdesc" Visible="false" />
</Columns>
</asp:DataGrid>
</form>
</body>
</html>
