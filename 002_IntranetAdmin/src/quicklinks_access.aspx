<%@ Page language="c#" Codebehind="quicklinks_access.cs.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.quicklinks_access" %>
<html>
<head><title>Quick Link Access</title></head>
<body>
<form id="Form1" method="post" runat="server">
<h3>Quick Link Access: <asp:Label id="lblReportName" runat="server" /></h3>
<asp:RadioButton id="rdPublic" runat="server" GroupName="access" AutoPostBack="True" Text="Public" />
<asp:RadioButton id="rdRestricted" runat="server" GroupName="access" AutoPostBack="True" Text="Restricted" /><br>
<asp:Label id="lblMessage" runat="server" /><br>
Sort by: <asp:RadioButton id="rdDepartment" runat="server" GroupName="sort" AutoPostBack="True" Checked="True" Text="Department" />
<asp:RadioButton id="rdFname" runat="server" GroupName="sort" AutoPostBack="True" Text="First Name" />
<asp:RadioButton id="rdLname" runat="server" GroupName="sort" AutoPostBack="True" Text="Last Name" />
<asp:DataGrid id="dg" runat="server" AutoGenerateColumns="False" OnItemDataBound="SetItem" Width="100%" Font-Names="Verdana" Font-Size="X-Small">
<Columns>
<asp:BoundColumn DataField="GroupDesc" HeaderText="Department" />
<asp:BoundColumn DataField="FName" HeaderText="First Name" />
<asp:BoundColumn DataField="LName" HeaderText="Last Name" />
<asp:TemplateColumn HeaderText="Access"><ItemTemplate><input type="checkbox" name="SetAccess<%# Container.ItemIndex %>" <%# ShowHasAccess(DataBinder.Eval(Container.DataItem, "ReportIDHasAccess")) %> onclick="document.getElementById('hdnSetAccessChanged<%# Container.ItemIndex %>').value='Y'"><input type="hidden" name="hdnSetAccess<%# Container.ItemIndex %>" value="<%# DataBinder.Eval(Container.DataItem, "UserID") %>"><input type="hidden" id="hdnSetAccessChanged<%# Container.ItemIndex %>" name="hdnSetAccessChanged<%# Container.ItemIndex %>" value=""></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<asp:Button id="cmdSave" runat="server" Text="Save" /> <asp:Button id="cmdCancel" runat="server" Text="Cancel" />
</form>
</body>
</html>
