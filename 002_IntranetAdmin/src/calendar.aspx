<%@ Page language="c#" Codebehind="edit_event_calendar.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.edit_event_calendar" %>
<html>
<head><title>Company Calendar</title></head>
<body>
<form id="Form1" method="post" runat="server">
<h3>Company Calendar</h3>
<asp:DropDownList id="lstMonth" runat="server"><asp:ListItem Value="1">January</asp:ListItem><asp:ListItem Value="2">February</asp:ListItem><asp:ListItem Value="3">March</asp:ListItem><asp:ListItem Value="4">April</asp:ListItem><asp:ListItem Value="5">May</asp:ListItem><asp:ListItem Value="6">June</asp:ListItem><asp:ListItem Value="7">July</asp:ListItem><asp:ListItem Value="8">August</asp:ListItem><asp:ListItem Value="9">September</asp:ListItem><asp:ListItem Value="10">October</asp:ListItem><asp:ListItem Value="11">November</asp:ListItem><asp:ListItem Value="12">December</asp:ListItem></asp:DropDownList>
<asp:DropDownList id="lstYear" runat="server" />
<asp:Button id="cmdGo" runat="server" Text="Go" /> <asp:Button id="cmdAdd" runat="server" Text="Add Event" />
<asp:DataGrid id="dg" runat="server" AutoGenerateColumns="False" Width="100%" Font-Names="Verdana" Font-Size="X-Small">
<Columns>
<asp:BoundColumn DataField="EventDate" HeaderText="Date" DataFormatString="{0:d}" />
<asp:BoundColumn DataField="EventText" HeaderText="Event" />
<asp:HyperLinkColumn Text="Edit" DataNavigateUrlField="DateID" DataNavigateUrlFormatString="even_calendar_edit.aspx?id={0}" />
<asp:TemplateColumn><ItemTemplate><a href="calendar.aspx?fn=delete&amp;ID=<%# DataBinder.Eval(Container.DataItem, "DateID") %>&amp;month=<%# lstMonth.SelectedItem.Value %>&amp;year=<%# lstYear.SelectedItem.Text %>" onclick="return confirm('Delete this event?')">Delete</a></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
</form>
</body>
</html>
