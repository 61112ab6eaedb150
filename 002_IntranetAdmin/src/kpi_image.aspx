<%@ Page language="c#" Codebehind="kpi_image.aspx.cs" AutoEventWireup="false" Inherits="IntranetAdmin.kpi_image" %>
