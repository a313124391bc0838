// Stand-in for Syncfusion's export libraries, which no registry here serves: the Gantt rows
// written as a PDF by PdfPig and as an .xlsx workbook by EPPlus, sent as an attachment.
// Themes and the other settings are accepted and ignored.
using System;
using System.Globalization;
using System.Linq;
using System.Web;
using OfficeOpenXml;
using Syncfusion.JavaScript.Web;
using Syncfusion.XlsIO;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;

namespace Syncfusion.EJ.Export
{
    public enum GanttExportTheme
    {
        Theme5
    }

    public enum ExportTheme
    {
        Theme5
    }

    public class GanttPdfExportSettings
    {
        public bool IncludeTemplateColumn { get; set; }
        public bool EnableFooter { get; set; }
        public string ProjectName { get; set; }
        public string Locale { get; set; }
        public GanttExportTheme Theme { get; set; }
    }

    public class GanttExportSettings
    {
        public ExportTheme Theme { get; set; }
    }

    public class PdfExport
    {
        /// <summary>
        /// Writes a line per row on landscape A4 pages, with the project name in each page's
        /// footer when EnableFooter is set.
        /// </summary>
        public void Export(GanttModel model, object dataSource, GanttPdfExportSettings settings, string fileName)
        {
            var culture = CultureInfo.GetCultureInfo(model.Locale);
            var builder = new PdfDocumentBuilder();
            PdfDocumentBuilder.AddedFont font = builder.AddStandard14Font(Standard14Font.Helvetica);
            PdfPageBuilder page = null;
            double y = 0;
            foreach (object[] row in Gantt.Rows(dataSource))
            {
                if (y < 50)
                {
                    page = builder.AddPage(PageSize.A4, false);
                    if (settings.EnableFooter)
                    {
                        page.AddText(settings.ProjectName, 9, new PdfPoint(30, 20), font);
                    }

                    y = 560;
                }

                page.AddText(string.Join("  ", row.Select(value => Convert.ToString(value, culture))), 7, new PdfPoint(30, y), font);
                y -= 12;
            }

            Send(builder.Build(), "application/pdf", fileName + ".pdf");
        }

        internal static void Send(byte[] file, string contentType, string fileName)
        {
            HttpResponse response = HttpContext.Current.Response;
            response.Clear();
            response.ContentType = contentType;
            response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
            response.BinaryWrite(file);
            response.End();
        }
    }

    public class ExcelExport
    {
        /// <summary>
        /// Writes a header row and a row per task on one worksheet.
        /// </summary>
        public void Export(GanttModel model, object dataSource, string fileName, ExcelVersion version, GanttExportSettings settings)
        {
            using (var package = new ExcelPackage())
            {
                package.Workbook.Worksheets.Add("Gantt").Cells["A1"].LoadFromArrays(Gantt.Rows(dataSource));
                PdfExport.Send(package.GetAsByteArray(), "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", fileName);
            }
        }
    }
}

namespace Syncfusion.XlsIO
{
    public enum ExcelVersion
    {
        Excel2010
    }
}
