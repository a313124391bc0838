// Stand-in for Syncfusion's Gantt web control, which no registry here serves: the bound rows as
// a plain HTML table, and a button for each export event the page handles. Only the members
// the site uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Syncfusion.JavaScript.Web
{
    public class Gantt : CompositeControl
    {
        public object DataSource { get; set; }

        public GanttModel Model { get; } = new GanttModel();

        public event EventHandler<GanttEventArgs> ServerPdfExporting;

        public event EventHandler<GanttEventArgs> ServerExcelExporting;

        /// <summary>
        /// A header row of the items' property names, then a row of property values per item.
        /// </summary>
        internal static List<object[]> Rows(object dataSource)
        {
            var rows = new List<object[]>();
            foreach (object item in (IEnumerable)dataSource)
            {
                PropertyDescriptor[] properties = TypeDescriptor.GetProperties(item).Cast<PropertyDescriptor>().ToArray();
                if (rows.Count == 0)
                {
                    rows.Add(properties.Select(p => (object)p.Name).ToArray());
                }

                rows.Add(properties.Select(p => p.GetValue(item)).ToArray());
            }

            return rows;
        }

        protected override void CreateChildControls()
        {
            AddExportButton("PdfExport", "Export to PDF", ServerPdfExporting);
            AddExportButton("ExcelExport", "Export to Excel", ServerExcelExporting);
        }

        private void AddExportButton(string id, string text, EventHandler<GanttEventArgs> handler)
        {
            if (handler != null)
            {
                var button = new Button { ID = id, Text = text };
                button.Click += delegate { handler(this, new GanttEventArgs { Arguments = { { "locale", Model.Locale } } }); };
                Controls.Add(button);
            }
        }

        /// <summary>
        /// This stub writes the rows as a plain HTML table and renders its export buttons after it.
        /// Syncfusion's Gantt instead draws its chart in the browser through its client script.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<table id=\"" + ClientID + "\">");
            List<object[]> rows = Rows(DataSource);
            foreach (object[] row in rows)
            {
                string cell = row == rows[0] ? "th" : "td";
                writer.Write("<tr>");
                foreach (object value in row)
                {
                    writer.Write("<" + cell + ">" + HttpUtility.HtmlEncode(Convert.ToString(value)) + "</" + cell + ">");
                }

                writer.Write("</tr>");
            }

            writer.Write("</table>");
            RenderChildren(writer);
        }
    }

    public class GanttModel
    {
        public string Locale { get; set; } = "en-US";
    }

    public class GanttEventArgs : EventArgs
    {
        public Dictionary<string, object> Arguments { get; } = new Dictionary<string, object>();
    }
}
