<%@ Page Language="C#" AutoEventWireup="true" Inherits="quote.quote.Ajax.bom_fz" %>
