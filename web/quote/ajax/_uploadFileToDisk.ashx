<%@ WebHandler Language="C#" Class="quote.quote.Ajax._uploadFileToDisk" %>
