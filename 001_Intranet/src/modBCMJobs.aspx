<%@ Page language="c#" Codebehind="modBCMJobs.aspx.cs" AutoEventWireup="false" Inherits="Intranet.modBCMJobs" %>
<html>
<body>
<b>BCM Jobs</b>
<p>No jobs are scheduled.</p>
</body>
</html>
