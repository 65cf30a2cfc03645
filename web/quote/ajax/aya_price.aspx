<%@ Page Language="C#" AutoEventWireup="true" Inherits="ellera.ellera.ajax.aya_price" %>
