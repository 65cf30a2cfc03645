<%@ Page Language="C#" AutoEventWireup="true" Inherits="Helpdesk.Logout" %>
