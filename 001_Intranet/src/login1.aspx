<%@ Page language="c#" Codebehind="login1.aspx.cs" AutoEventWireup="false" Inherits="Intranet.login1" %>
<html><body></body></html>
