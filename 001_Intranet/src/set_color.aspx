<%@ Page language="c#" Codebehind="set_color.cs" AutoEventWireup="false" Inherits="Intranet.set_color" %>
