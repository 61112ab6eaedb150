<%@ Page language="c#" Codebehind="modSymposium.aspx.cs" AutoEventWireup="false" Inherits="Intranet.modSymposium" %>
<html>
<body>
<form id="Form1" method="post" runat="server">
Site <asp:DropDownList id="lstSitename" runat="server" AutoPostBack="true"><asp:ListItem Value="">All</asp:ListItem></asp:DropDownList>
Category <asp:DropDownList id="lstCategory" runat="server" AutoPostBack="true">
<asp:ListItem>All</asp:ListItem><asp:ListItem>Consumer</asp:ListItem><asp:ListItem>Premier</asp:ListItem><asp:ListItem>Chinese</asp:ListItem>
<asp:ListItem>Spanish</asp:ListItem><asp:ListItem>Operations Specialists</asp:ListItem><asp:ListItem>Sales</asp:ListItem><asp:ListItem>Pilot</asp:ListItem>
<asp:ListItem>NBBC</asp:ListItem><asp:ListItem>OCS</asp:ListItem><asp:ListItem>CMS</asp:ListItem></asp:DropDownList>
Skillset <asp:DropDownList id="lstSkillset" runat="server" AutoPostBack="true"><asp:ListItem>All</asp:ListItem></asp:DropDownList>
<asp:DropDownList id="lstAgentIVR" runat="server" AutoPostBack="true"><asp:ListItem>All</asp:ListItem><asp:ListItem>Agent</asp:ListItem><asp:ListItem>IVRU</asp:ListItem></asp:DropDownList>
<asp:DataGrid id="dg" runat="server" AutoGenerateColumns="true" CellPadding="2" Font-Size="8pt" />
</form>
</body>
</html>
