<%@ Page language="c#" Codebehind="modAppRequest.aspx.cs" AutoEventWireup="false" Inherits="Intranet.modAppRequest" %>
<html style="height:100%">
<body style="margin:0;height:100%">
<iframe name="fr_SHAppRequest" src="/IntranetApps/RequestWorkflow/defaultSHWF.aspx?UserID=<%= HttpUtility.UrlEncode(Request["userid"] + "") %>" width="100%" height="100%" frameborder="0"></iframe>
</body>
</html>
