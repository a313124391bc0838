<%@ WebService Language="C#" CodeBehind="TaskInfo.asmx.cs" Class="Sample.WebServices.TaskInfo" %>
