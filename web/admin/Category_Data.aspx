<%@ Page Language="C#" AutoEventWireup="true" Inherits="video.admin.Category_Data" %>
