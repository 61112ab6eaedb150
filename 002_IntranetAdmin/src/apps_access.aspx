<%@ Page language="c#" Codebehind="apps_access.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.apps_access" %>
<html>
<head><title>Application access</title></head>
<body>
<form id="Form1" method="post" runat="server">
<h3>Who may use <asp:Label id="lblReportName" runat="server" /></h3>
<p>Sort by <asp:RadioButton id="rdDepartment" runat="server" GroupName="Sort" AutoPostBack="true" Text="Group" />
<asp:RadioButton id="rdFname" runat="server" GroupName="Sort" AutoPostBack="true" Text="First name" />
<asp:RadioButton id="rdLname" runat="server" GroupName="Sort" AutoPostBack="true" Text="Last name" /></p>
<asp:DataGrid id="dg" runat="server" AutoGenerateColumns="false">
<Columns>
<asp:BoundColumn DataField="name" HeaderText="Name" />
<asp:BoundColumn DataField="groupdesc" HeaderText="Group" />
<asp:TemplateColumn HeaderText="Level"><ItemTemplate>
<input type="hidden" name="hdnSetAccess<%# Container.ItemIndex %>" value="<%# DataBinder.Eval(Container.DataItem, "UserID") %>">
<input type="hidden" name="hdnSetAccessChanged<%# Container.ItemIndex %>" value="">
<input type="radio" name="r<%# Container.ItemIndex %>" value="IsAdmin" <%# ShowIsChecked("Power User", DataBinder.Eval(Container.DataItem, "ReportIDHasAccess")) %> onclick="document.Form1.hdnSetAccessChanged<%# Container.ItemIndex %>.value='Y'">Power User
<input type="radio" name="r<%# Container.ItemIndex %>" value="IsUser" <%# ShowIsChecked("User", DataBinder.Eval(Container.DataItem, "ReportIDHasAccess")) %> onclick="document.Form1.hdnSetAccessChanged<%# Container.ItemIndex %>.value='Y'">User
<input type="radio" name="r<%# Container.ItemIndex %>" value="IsReadOnly" <%# ShowIsChecked("Read Only", DataBinder.Eval(Container.DataItem, "ReportIDHasAccess")) %> onclick="document.Form1.hdnSetAccessChanged<%# Container.ItemIndex %>.value='Y'">Read Only
</ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<asp:Button id="cmdSave" runat="server" Text="Save" /> <asp:Button id="cmdCancel" runat="server" Text="Cancel" />
</form>
</body>
</html>
