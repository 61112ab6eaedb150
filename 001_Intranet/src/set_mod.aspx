<%@ Page language="c#" Codebehind="set_mod.cs" AutoEventWireup="false" Inherits="Intranet.set_mod" %>
