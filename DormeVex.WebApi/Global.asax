<%@ Application Codebehind="Global.asax.cs" Inherits="DormeVex.WebApi.WebApiApplication" Language="C#" %>
