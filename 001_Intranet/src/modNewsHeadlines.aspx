<%@ Page language="c#" Codebehind="modNewsHeadlines.aspx.cs" AutoEventWireup="false" Inherits="Intranet.modNewsHeadlines" %>
<html>
<head></head>
<body>
<form id="Form1" method="post" runat="server">
<asp:RadioButton id="rd1" runat="server" GroupName="news" Text="Top Stories" AutoPostBack="true" Checked="true" />
<asp:RadioButton id="rd2" runat="server" GroupName="news" Text="Sports" AutoPostBack="true" />
<asp:RadioButton id="rd3" runat="server" GroupName="news" Text="Entertainment" AutoPostBack="true" />
<asp:RadioButton id="rd4" runat="server" GroupName="news" Text="Business" AutoPostBack="true" />
<asp:RadioButton id="rd5" runat="server" GroupName="news" Text="Health" AutoPostBack="true" />
<asp:RadioButton id="rd6" runat="server" GroupName="news" Text="Stocks" AutoPostBack="true" />
<table id="tblMain" runat="server" width="100%"><tr><td>
<asp:Repeater id="R1" runat="server"><ItemTemplate>
<p><a href="<%# DataBinder.Eval(Container.DataItem, "link") %>" target="_blank"><%# DataBinder.Eval(Container.DataItem, "title") %></a><br />
<font size="1"><%# DataBinder.Eval(Container.DataItem, "description") %></font></p>
</ItemTemplate></asp:Repeater>
</td></tr></table>
</form>
</body>
</html>
