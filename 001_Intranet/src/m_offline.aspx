<%@ Page language="c#" Codebehind="m_offline.aspx.cs" AutoEventWireup="false" Inherits="Intranet.m_offline" %>
<html><body>You are offline.</body></html>
