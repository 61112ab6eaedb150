<%@ Page language="c#" Codebehind="dlgContactNotesAdd.aspx.cs" AutoEventWireup="false" Inherits="Intranet.dlgContactNotesAdd" %>
<html>
<head><title>Add Note</title>
<script src="/stubs/DateInput.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><%= Server.HtmlEncode(Request["fname"] + " " + Request["lname"]) %></h3>
Date <script><asp:Literal id="litNoteDate" runat="server" /></script> <asp:Button id="cmdGo" runat="server" Text="Go" /><br />
<asp:TextBox id="txtNote" runat="server" TextMode="MultiLine" Rows="6" Columns="50" /><br />
<asp:Button id="cmdSave" runat="server" Text="Save" />
</form>
</body>
</html>
