<%@ Page language="c#" Codebehind="events.aspx.cs" AutoEventWireup="false" Inherits="Intranet.events" %>
<html>
<head><title>New Appointment</title>
<script>
// checks the form and posts it back with fn=save, on which the page saves the appointment
function validate() {
	var f = document.Form1;
	if (f.txtTitle.value.replace(/\s/g, '') == '') { alert('Please enter a title.'); return; }
	var s = f.lstStartTime1.value * 1 + f.lstStartTime2.selectedIndex * .5, e = f.lstEndTime1.value * 1 + f.lstEndTime2.selectedIndex * .5;
	if (e <= s) { alert('The end time must be after the start time.'); return; }
	var u = location.href;
	f.action = /[?&]fn=/.test(u) ? u.replace(/([?&]fn=)[^&#]*/, '$1save') : u + (u.indexOf('?') < 0 ? '?' : '&') + 'fn=save';
	f.submit();
}
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3>New Appointment: <asp:Label id="lblDate" runat="server" /></h3>
<table>
<tr><td>Title</td><td><asp:TextBox id="txtTitle" runat="server" Columns="50" /></td></tr>
<tr><td>Start</td><td><asp:DropDownList id="lstStartTime1" runat="server">
<asp:ListItem Value="8">8</asp:ListItem><asp:ListItem Value="9">9</asp:ListItem><asp:ListItem Value="10">10</asp:ListItem><asp:ListItem Value="11">11</asp:ListItem><asp:ListItem Value="12">12</asp:ListItem>
<asp:ListItem Value="13">1</asp:ListItem><asp:ListItem Value="14">2</asp:ListItem><asp:ListItem Value="15">3</asp:ListItem><asp:ListItem Value="16">4</asp:ListItem><asp:ListItem Value="17">5</asp:ListItem><asp:ListItem Value="18">6</asp:ListItem><asp:ListItem Value="19">7</asp:ListItem>
</asp:DropDownList><asp:DropDownList id="lstStartTime2" runat="server"><asp:ListItem>:00</asp:ListItem><asp:ListItem>:30</asp:ListItem></asp:DropDownList></td></tr>
<tr><td>End</td><td><asp:DropDownList id="lstEndTime1" runat="server">
<asp:ListItem Value="8">8</asp:ListItem><asp:ListItem Value="9">9</asp:ListItem><asp:ListItem Value="10">10</asp:ListItem><asp:ListItem Value="11">11</asp:ListItem><asp:ListItem Value="12">12</asp:ListItem>
<asp:ListItem Value="13">1</asp:ListItem><asp:ListItem Value="14">2</asp:ListItem><asp:ListItem Value="15">3</asp:ListItem><asp:ListItem Value="16">4</asp:ListItem><asp:ListItem Value="17">5</asp:ListItem><asp:ListItem Value="18">6</asp:ListItem><asp:ListItem Value="19">7</asp:ListItem>
</asp:DropDownList><asp:DropDownList id="lstEndTime2" runat="server"><asp:ListItem>:00</asp:ListItem><asp:ListItem>:30</asp:ListItem></asp:DropDownList></td></tr>
<tr><td>Repeat</td><td><asp:DropDownList id="lstRepeat" runat="server">
<asp:ListItem>None</asp:ListItem><asp:ListItem>Daily</asp:ListItem><asp:ListItem>Weekly</asp:ListItem>
</asp:DropDownList></td></tr>
<tr><td>Details</td><td><asp:TextBox id="txtDetails" runat="server" TextMode="MultiLine" Rows="5" Columns="50" /></td></tr>
</table>
<asp:Button id="cmdSave" runat="server" Text="Save" />
</form>
</body>
</html>
