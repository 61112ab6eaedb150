<%@ Page language="c#" Codebehind="buildKPI.aspx.cs" AutoEventWireup="false" Inherits="Intranet.buildKPI" %>
