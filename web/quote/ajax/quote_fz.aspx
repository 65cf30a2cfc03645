<%@ Page Language="C#" AutoEventWireup="true" Inherits="ellera.ellera.ajax.quote_fz" %>
