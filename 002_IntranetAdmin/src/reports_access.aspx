<%@ Page language="c#" Codebehind="reports_access.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.reports_access" %>
<html>
<head><title>Report Access</title></head>
<body>
<form id="Form1" method="post" runat="server">
<h3>Report Access: <asp:Label id="lblReportName" runat="server" /></h3>
<asp:RadioButton id="rdPublic" runat="server" GroupName="Access" AutoPostBack="True" Text="Public" />
<asp:RadioButton id="rdRestricted" runat="server" GroupName="Access" AutoPostBack="True" Text="Restricted" />
<p><asp:Label id="lblMessage" runat="server" /></p>
Sort by <asp:RadioButton id="rdDepartment" runat="server" GroupName="Sort" AutoPostBack="True" Text="Department" Checked="True" />
<asp:RadioButton id="rdFname" runat="server" GroupName="Sort" AutoPostBack="True" Text="First name" />
<asp:RadioButton id="rdLname" runat="server" GroupName="Sort" AutoPostBack="True" Text="Last name" />
<asp:DataGrid id="dg" runat="server" AutoGenerateColumns="False" OnItemDataBound="SetItem" CellPadding="3">
<Columns>
<asp:BoundColumn DataField="GroupDesc" Visible="False" />
<asp:BoundColumn DataField="FName" HeaderText="First Name" />
<asp:BoundColumn DataField="LName" HeaderText="Last Name" />
<asp:TemplateColumn HeaderText="Access"><ItemTemplate><input type="checkbox" name="SetAccess<%# Container.ItemIndex %>" <%# ShowHasAccess(DataBinder.Eval(Container.DataItem, "ReportIDHasAccess")) %> onclick="document.getElementById('hdnSetAccessChanged<%# Container.ItemIndex %>').value='Y'"><input type="hidden" name="hdnSetAccess<%# Container.ItemIndex %>" value="<%# DataBinder.Eval(Container.DataItem, "UserID") %>"><input type="hidden" name="hdnSetAccessChanged<%# Container.ItemIndex %>" id="hdnSetAccessChanged<%# Container.ItemIndex %>" value=""></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<br><asp:Button id="cmdSave" runat="server" Text="Save" /> <asp:Button id="cmdCancel" runat="server" Text="Cancel" />
</form>
</body>
</html>
