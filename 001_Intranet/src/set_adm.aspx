<%@ Page language="c#" Codebehind="set_adm.cs" AutoEventWireup="false" Inherits="Intranet.set_adm" %>
