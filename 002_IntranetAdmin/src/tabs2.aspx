<%@ Page language="c#" Codebehind="tabs2.cs" AutoEventWireup="false" Inherits="IntranetAdmin.tabs2" %>
<html>
<head><title>Tabs</title></head>
<body>
<form id="Form1" method="post" runat="server">
<h3>Tabs</h3>
<asp:DataGrid id="dgTabs" runat="server" AutoGenerateColumns="false">
<Columns>
<asp:BoundColumn DataField="TabID" HeaderText="ID" />
<asp:BoundColumn DataField="TabDesc" HeaderText="Tab" />
<asp:BoundColumn DataField="Page" HeaderText="Page" />
<asp:TemplateColumn><ItemTemplate><a href='tabs2.aspx?fn=delete&amp;TabID=<%# DataBinder.Eval(Container.DataItem, "TabID") %>&amp;Key=<%# Server.UrlEncode(Request["Key"]) %>&amp;Colors=<%# Server.UrlEncode(Request["Colors"]) %>&amp;UserID=<%# Server.UrlEncode(Request["UserID"]) %>'>Delete</a></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<asp:Button id="cmdAdd" runat="server" Text="Add tab" />
</form>
</body>
</html>
