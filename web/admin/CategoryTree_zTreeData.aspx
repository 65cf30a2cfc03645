<%@ Page Language="C#" AutoEventWireup="true" Inherits="edoc.edoc.CategoryTree_zTreeData" %>
