<%@ Page language="c#" Codebehind="modPhoneList.aspx.cs" AutoEventWireup="false" Inherits="Intranet.modPhoneList" %>
<html>
<head><title>Phone List</title></head>
<body>
<form id="Form1" method="post" runat="server">
<asp:DataGrid id="dg" runat="server" AutoGenerateColumns="False" AllowSorting="True" OnSortCommand="dg_SortClick" Width="100%" Font-Names="Verdana" Font-Size="XX-Small">
<Columns>
<asp:BoundColumn DataField="FName" HeaderText="First Name" SortExpression="FName" />
<asp:BoundColumn DataField="LName" HeaderText="Last Name" SortExpression="LName" />
<asp:BoundColumn DataField="Phone" HeaderText="Phone" SortExpression="Phone" />
<asp:BoundColumn DataField="Title" HeaderText="Title" SortExpression="Title" />
<asp:BoundColumn DataField="GroupDesc" HeaderText="Department" SortExpression="GroupDesc" />
<asp:HyperLinkColumn DataTextField="Email" DataNavigateUrlField="Email" DataNavigateUrlFormatString="mailto:{0}" HeaderText="Email" SortExpression="Email" />
</Columns>
</asp:DataGrid>
</form>
</body>
</html>
