<%@ Page Language="C#" AutoEventWireup="true" Inherits="Quote.Default" %>
