<%@ Application Codebehind="Global.asax.cs" Inherits="CyveDex.MvcApplication" Language="C#" %>
