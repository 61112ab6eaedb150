<%@ Application Inherits="Intranet2.Global" %>
