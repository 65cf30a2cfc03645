<%@ WebHandler Language="C#" Class="quote.quote.Ajax.Bom_New_Add_Handler" %>
