<%@ Page language="c#" Codebehind="dlgTasks.aspx.cs" AutoEventWireup="false" Inherits="Intranet.dlgTasks" %>
<html>
<head><title>Tasks</title></head>
<body>
<form id="Form1" method="post" runat="server">
<h3 id="headertext" runat="server"></h3>
<table>
<tr><td>Task</td><td><asp:TextBox id="txtTask" runat="server" Columns="50" /></td></tr>
<tr><td>Due</td><td>
<asp:DropDownList id="lstMonth" runat="server">
<asp:ListItem Value="1">January</asp:ListItem><asp:ListItem Value="2">February</asp:ListItem><asp:ListItem Value="3">March</asp:ListItem>
<asp:ListItem Value="4">April</asp:ListItem><asp:ListItem Value="5">May</asp:ListItem><asp:ListItem Value="6">June</asp:ListItem>
<asp:ListItem Value="7">July</asp:ListItem><asp:ListItem Value="8">August</asp:ListItem><asp:ListItem Value="9">September</asp:ListItem>
<asp:ListItem Value="10">October</asp:ListItem><asp:ListItem Value="11">November</asp:ListItem><asp:ListItem Value="12">December</asp:ListItem>
</asp:DropDownList>
<asp:DropDownList id="lstDay" runat="server">
<asp:ListItem>1</asp:ListItem><asp:ListItem>2</asp:ListItem><asp:ListItem>3</asp:ListItem><asp:ListItem>4</asp:ListItem><asp:ListItem>5</asp:ListItem>
<asp:ListItem>6</asp:ListItem><asp:ListItem>7</asp:ListItem><asp:ListItem>8</asp:ListItem><asp:ListItem>9</asp:ListItem><asp:ListItem>10</asp:ListItem>
<asp:ListItem>11</asp:ListItem><asp:ListItem>12</asp:ListItem><asp:ListItem>13</asp:ListItem><asp:ListItem>14</asp:ListItem><asp:ListItem>15</asp:ListItem>
<asp:ListItem>16</asp:ListItem><asp:ListItem>17</asp:ListItem><asp:ListItem>18</asp:ListItem><asp:ListItem>19</asp:ListItem><asp:ListItem>20</asp:ListItem>
<asp:ListItem>21</asp:ListItem><asp:ListItem>22</asp:ListItem><asp:ListItem>23</asp:ListItem><asp:ListItem>24</asp:ListItem><asp:ListItem>25</asp:ListItem>
<asp:ListItem>26</asp:ListItem><asp:ListItem>27</asp:ListItem><asp:ListItem>28</asp:ListItem><asp:ListItem>29</asp:ListItem><asp:ListItem>30</asp:ListItem>
<asp:ListItem>31</asp:ListItem>
</asp:DropDownList>
<asp:DropDownList id="lstYear" runat="server" />
</td></tr>
<tr><td>Priority</td><td><asp:DropDownList id="lstPriority" runat="server">
<asp:ListItem>Normal</asp:ListItem><asp:ListItem>High</asp:ListItem><asp:ListItem>Low</asp:ListItem>
</asp:DropDownList></td></tr>
<tr><td>Status</td><td><asp:DropDownList id="lstStatus" runat="server">
<asp:ListItem>Open</asp:ListItem><asp:ListItem>Complete</asp:ListItem>
</asp:DropDownList></td></tr>
</table>
<asp:Button id="cmdSave" runat="server" Text="Save" />
</form>
</body>
</html>
