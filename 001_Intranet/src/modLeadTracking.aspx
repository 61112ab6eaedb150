<%@ Page language="c#" Codebehind="modLeadTracking.aspx.cs" AutoEventWireup="false" Inherits="Intranet.modLeadTracking" %>
<html>
<head>
<script src="/stubs/DateInput.js"></script>
<script>
function ddrivetip(html){var t=document.getElementById('dhtmltooltip');t.innerHTML=html;t.style.display='';document.onmousemove=function(e){e=e||window.event;t.style.left=(e.clientX+10)+'px';t.style.top=(e.clientY+10)+'px';};}
function hideddrivetip(){document.getElementById('dhtmltooltip').style.display='none';document.onmousemove=null;}
function uid(){var m=/[?&]userid=([^&]*)/i.exec(location.search);return m?decodeURIComponent(m[1]):'';}
function editLead(id){top.parent.fr_main.OpenDialogWin('LeadTracking',550,450,uid(),id,'edit');return false;}
function notes(id,f,l){window.open('dlgContactNotesDisplay.aspx?UserID='+encodeURIComponent(uid())+'&cid='+id+'&fname='+encodeURIComponent(f)+'&lname='+encodeURIComponent(l),'','width=500,height=400,scrollbars=yes');return false;}
</script>
</head>
<body>
<div id="dhtmltooltip" style="position:absolute;display:none;width:300px;background:white;border:1px solid black;z-index:100"></div>
<form id="frm" method="post" runat="server">
<table><tr>
<td>From <script><asp:Literal id="litDate_begin" runat="server" /></script></td>
<td>To <script><asp:Literal id="litDate_end" runat="server" /></script></td>
<td>Owner <asp:DropDownList id="lstOwner" runat="server" /></td>
<td>Status <asp:DropDownList id="lstStatus" runat="server" /></td>
<td><asp:Button id="cmdGo" runat="server" Text="Go" /></td>
</tr></table>
<asp:DataGrid id="dg" runat="server" AutoGenerateColumns="false" AllowSorting="true" OnSortCommand="dg_SortClick" OnItemDataBound="SetItem" Width="100%" CellPadding="2">
<HeaderStyle BackColor="#e4e4e4" Font-Bold="true" />
<Columns>
<asp:TemplateColumn HeaderText="Name" SortExpression="LName"><ItemTemplate><a href="#" onclick="return editLead('<%# DataBinder.Eval(Container.DataItem, "ContactID") %>')"><%# Server.HtmlEncode(DataBinder.Eval(Container.DataItem, "name").ToString()) %></a></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="Company" HeaderText="Company" SortExpression="Company" />
<asp:BoundColumn DataField="Status" HeaderText="Status" SortExpression="Status" />
<asp:BoundColumn DataField="Owner" HeaderText="Owner" SortExpression="Owner" />
<asp:BoundColumn DataField="LastActivityDate" HeaderText="Last Activity" SortExpression="LastActivityDate" DataFormatString="{0:d}" />
<asp:BoundColumn DataField="ContactID" Visible="false" />
<asp:TemplateColumn HeaderText="Notes"><ItemTemplate><a href="#" onclick="return notes('<%# DataBinder.Eval(Container.DataItem, "ContactID") %>',this.getAttribute('data-f'),this.getAttribute('data-l'))" data-f="<%# Server.HtmlEncode(DataBinder.Eval(Container.DataItem, "FName").ToString()) %>" data-l="<%# Server.HtmlEncode(DataBinder.Eval(Container.DataItem, "LName").ToString()) %>">Notes</a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn><ItemTemplate><a href="modLeadTracking.aspx?fn=delete&amp;ID=<%# DataBinder.Eval(Container.DataItem, "ContactID") %>&amp;UserID=<%# HttpUtility.UrlEncode(DataBinder.Eval(Container.DataItem, "UserID").ToString()) %>" onclick="return confirm('Delete this lead?')">Delete</a></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<asp:Literal id="litForms" runat="server" />
</form>
</body>
</html>
