<%@ Application Inherits="ServiceDesk.Glo" Language="C#" %>
