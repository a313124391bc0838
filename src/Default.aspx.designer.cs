namespace Sample {
    
    
    public partial class Default {
        
        /// <summary>
        /// GanttControlExporting control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::Syncfusion.JavaScript.Web.Gantt GanttControlExporting;
    }
}
