<%@ Page language="c#" Codebehind="dlgPMAddDeliverable.aspx.cs" AutoEventWireup="false" Inherits="Intranet.dlgPMAddDeliverable" %>
<html>
<head><title>Add Deliverable</title>
<script src="/stubs/DateInput.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<table>
<tr><td>Client</td><td><asp:Label id="lblClientName" runat="server" /></td></tr>
<tr><td>Project</td><td><asp:Label id="lblProjectName" runat="server" /></td></tr>
<tr><td>Task</td><td><asp:Label id="lblTaskDesc" runat="server" /></td></tr>
<tr><td>Deliverable</td><td><asp:TextBox id="txtDeliverableDesc" runat="server" Width="350" /></td></tr>
<tr><td>Start date</td><td><script>DateInput('startdate', true, 'MM-DD-YYYY')</script></td></tr>
<tr><td>Due date</td><td><script>DateInput('duedate', true, 'MM-DD-YYYY')</script></td></tr>
<tr><td>Owner</td><td><asp:DropDownList id="lstOwner" runat="server" /></td></tr>
<tr><td>Priority</td><td><asp:DropDownList id="lstPriority" runat="server">
<asp:ListItem>Low</asp:ListItem><asp:ListItem Selected="true">Normal</asp:ListItem><asp:ListItem>High</asp:ListItem></asp:DropDownList></td></tr>
<tr><td>Status</td><td><asp:DropDownList id="lstStatus" runat="server">
<asp:ListItem Value="0">0%</asp:ListItem><asp:ListItem Value="10">10%</asp:ListItem><asp:ListItem Value="20">20%</asp:ListItem>
<asp:ListItem Value="30">30%</asp:ListItem><asp:ListItem Value="40">40%</asp:ListItem><asp:ListItem Value="50">50%</asp:ListItem>
<asp:ListItem Value="60">60%</asp:ListItem><asp:ListItem Value="70">70%</asp:ListItem><asp:ListItem Value="80">80%</asp:ListItem>
<asp:ListItem Value="90">90%</asp:ListItem><asp:ListItem Value="100">100%</asp:ListItem></asp:DropDownList></td></tr>
<tr><td>Scope adherence</td><td><asp:TextBox id="txtScopeAdherence" runat="server" Width="350" /></td></tr>
<tr><td>Schedule adherence</td><td><asp:TextBox id="txtScheduleAdherence" runat="server" Width="350" /></td></tr>
<tr><td>Budget adherence</td><td><asp:TextBox id="txtBudgetAdherence" runat="server" Width="350" /></td></tr>
<tr><td>Change order</td><td><asp:CheckBox id="chkChangeOrder" runat="server" /></td></tr>
<tr><td valign="top">Comments</td><td><asp:TextBox id="txtComments" runat="server" TextMode="MultiLine" Rows="4" Width="350" /></td></tr>
<tr><td></td><td><asp:Button id="cmdSave" runat="server" Text="Save" /> <input type="button" value="Cancel" onclick="window.close()"></td></tr>
</table>
</form>
</body>
</html>
