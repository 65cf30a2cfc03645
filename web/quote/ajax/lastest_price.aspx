<%@ Page Language="C#" AutoEventWireup="true" Inherits="ellera.ellera.ajax.lastest_price" %>
