<%@ Page Title="Gantt" Language="C#" MasterPageFile="~/Site.Master" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="Sample.Default" %>
<%@ Register Assembly="Syncfusion.EJ.Web" Namespace="Syncfusion.JavaScript.Web" TagPrefix="ej" %>

<asp:Content ID="BodyContent" ContentPlaceHolderID="MainContent" runat="server">
    <ej:Gantt ID="GanttControlExporting" runat="server"
        OnServerPdfExporting="GanttControlExporting_ServerPdfExporting"
        OnServerExcelExporting="GanttControlExporting_ServerExcelExporting" />
</asp:Content>
