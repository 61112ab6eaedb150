<%@ Page language="c#" Codebehind="tabs_security.cs" AutoEventWireup="false" Inherits="IntranetAdmin.tabs_security" %>
<html>
<head><title>Tab security</title></head>
<body>
<form id="Form1" method="post" runat="server">
<h3>Tab security: <asp:Label id="lblTabName" runat="server" /></h3>
<p><asp:RadioButton id="rdPublic" runat="server" GroupName="Access" AutoPostBack="true" Text="Public: every employee sees the tab" /><br>
<asp:RadioButton id="rdRestricted" runat="server" GroupName="Access" AutoPostBack="true" Text="Secure: only the employees ticked below see it" /></p>
<p>Sort by <asp:RadioButton id="rdDepartment" runat="server" GroupName="Sort" AutoPostBack="true" Checked="true" Text="Group" />
<asp:RadioButton id="rdFname" runat="server" GroupName="Sort" AutoPostBack="true" Text="First name" />
<asp:RadioButton id="rdLname" runat="server" GroupName="Sort" AutoPostBack="true" Text="Last name" /></p>
<asp:DataGrid id="dg" runat="server" AutoGenerateColumns="false" OnItemDataBound="SetItem">
<Columns>
<asp:BoundColumn DataField="GroupDesc" HeaderText="Group" />
<asp:BoundColumn DataField="FName" HeaderText="First name" />
<asp:BoundColumn DataField="LName" HeaderText="Last name" />
<asp:TemplateColumn HeaderText="Access"><ItemTemplate>
<input type="checkbox" name="SetAccess<%# Container.ItemIndex %>" <%# ShowHasAccess(DataBinder.Eval(Container.DataItem, "ReportIDHasAccess")) %> onclick="document.Form1.hdnSetAccessChanged<%# Container.ItemIndex %>.value='Y'">
<input type="hidden" name="hdnSetAccess<%# Container.ItemIndex %>" value="<%# DataBinder.Eval(Container.DataItem, "UserID") %>">
<input type="hidden" name="hdnSetAccessChanged<%# Container.ItemIndex %>" value="">
</ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<asp:Button id="cmdSave" runat="server" Text="Save" />
</form>
</body>
</html>
