<%@ Page language="c#" Codebehind="m_message_send.aspx.cs" AutoEventWireup="false" Inherits="WebMessenger.m_message_send" %>
<html><body></body></html>
