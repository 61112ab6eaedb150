<%@ Page language="c#" Codebehind="login2.aspx.cs" AutoEventWireup="false" Inherits="Intranet.login2" %>
<html><body></body></html>
