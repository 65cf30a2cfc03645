<%@ WebHandler Language="C#" Class="Quote.Quote.Ajax.Material_Price" %>
