<%@ Page Language="C#" AutoEventWireup="true" Inherits="helpdesk.m.ajax.save" %>
