<%@ Page Language="C#" AutoEventWireup="true" Inherits="mould.mould.ajax._uploadFile" %>
