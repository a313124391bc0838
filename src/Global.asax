<%@ Application Codebehind="Global.asax.cs" Inherits="Sample.Global" Language="C#" %>
