<%@ Application Inherits="IntranetAdmin.Global" %>
