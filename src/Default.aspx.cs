/*
 * Loads the Gantt chart's rows from SQL Server and exports the bound chart to PDF or Excel on
 * request. Page_Load calls GetTaskSource, which reads the top-level tasks of one project and, for
 * each row, calls GetResourceData and GetTeamData to turn the row's ids into display names. Each
 * of those calls opens its own connection and reloads the whole active list. The export handlers
 * pass the chart's Model and the DataSource set during Page_Load to the Syncfusion exporters.
 * SelfData and GanttSelfData hold a fixed in-memory list of parent and child tasks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Sample.Models;
using System.Configuration;
using System.Data.SqlClient;
using System.Data;

using Syncfusion.JavaScript.Web;
using PolkIT.Extensions.DataReader;


#region Export
using Syncfusion.EJ.Export;
using Syncfusion.XlsIO;

#endregion

namespace Sample
{
    public partial class Default : Page
    {
        /// <summary>
        /// Runs on every request, postbacks included, with no IsPostBack check; because postback
        /// event handlers fire after Load, the export handlers below see a DataSource rebuilt from
        /// the database in the same request.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The same list object stays in DataSource, and the export handlers read it back later
            // in the request.
            GanttControlExporting.DataSource = GetTaskSource();
            GanttControlExporting.DataBind();

        }

        /// <summary>
        /// Builds one TaskData per GanttData row whose ParentId is NULL and whose ProjectId
        /// matches, so only top-level tasks come back, and the list is empty when no row matches.
        /// Rows arrive ordered by StartDate and then TaskId, because ordering by a ParentId that is
        /// NULL on every row has no effect.
        /// </summary>
        private List<TaskData> GetTaskSource()
        {
            var taskData = new List<TaskData>();
            using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnectionString"].ConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand(@"SELECT * FROM [GanttData] where ParentId IS NULL AND ProjectId = @ProjectId 
                                    ORDER BY ParentId, StartDate, TaskId", conn))
                {
                    // The project id is a fixed value passed as a parameter, so only that
                    // project's tasks are loaded.
                    cmd.Parameters.Add(new SqlParameter("@ProjectId", 660));
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            var parentTask = new TaskData();
                            parentTask.ProjectId = dr.GetValue<int>("ProjectId");
                            parentTask.TaskId = dr.GetValue<int>("TaskId");
                            parentTask.TaskName = dr.GetValue<string>("TaskName");
                            // Dates become month/day/year strings without leading zeros, e.g. 2
                            // March 2014 gives "3/2/2014"; the '/' in the format is replaced by
                            // the current culture's date separator, so a culture that uses '.'
                            // gives "3.2.2014".
                            parentTask.StartDate = dr.GetValue<DateTime>("StartDate").ToString("M/d/yyyy");
                            parentTask.EndDate = dr.GetValue<DateTime>("EndDate").ToString("M/d/yyyy");
                            parentTask.Duration = dr.GetValue<int>("Duration");
                            parentTask.Predecessor = dr.GetValue<string>("Predecessor");
                            parentTask.ResourceId = dr.GetValue<int>("ResourceId");
                            // GetResourceData runs once per row, so N tasks cost N extra queries
                            // here and N more for teams; FirstOrDefault gives null when the id
                            // matches no active contact, for example an inactive one.
                            parentTask.ResourceName = GetResourceData().Where(r => r.ResourceId == parentTask.ResourceId).Select(r=>r.ResourceName).FirstOrDefault();
                            parentTask.Progress = dr.GetValue<int>("Progress");
                            parentTask.TeamId = dr.GetValue<int>("TeamId");
                            // Same lookup against active teams; a TeamId with no active team
                            // leaves TeamName null.
                            parentTask.TeamName = GetTeamData().Where(t => t.TeamId == parentTask.TeamId).Select(t => t.TeamName).FirstOrDefault();
                            parentTask.Investigate = dr.GetValue<bool>("Investigate");
                            // Read as nullable because the column allows NULL; the WHERE clause
                            // above only admits rows whose ParentId is NULL.
                            parentTask.ParentId = dr.GetValue<int?>("ParentId");
                            parentTask.WBS = dr.GetValue<string>("WBS");
                            taskData.Add(parentTask);
                        }
                        conn.Close();
                    }
                }
            }

            return taskData;
        }

        /// <summary>
        /// Returns every active contact as an id with a "Last, First" name, sorted by last name and
        /// then first name, e.g. Smith and Ann give "Smith, Ann". Both name columns must be
        /// non-null: with SQL Server's default null concatenation a NULL part makes ResourceName
        /// NULL and GetString throws.
        /// </summary>
        private List<ResourceInfo> GetResourceData()
        {
            var resourceData = new List<ResourceInfo>();
            using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnectionString"].ConnectionString))
            {
                using (SqlCommand cmd = new SqlCommand(@"SELECT ContactId AS ResourceId, ContactLastName + ', ' + ContactFirstName AS ResourceName 
                                FROM [Names] 
                                WHERE [Names].IsActive=1 
                                ORDER BY ContactLastName, ContactFirstName", conn))
                {
                    conn.Open();
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            var resource = new ResourceInfo();
                            resource.ResourceId = dr.GetInt32(dr.GetOrdinal("ResourceId"));
                            resource.ResourceName = dr.GetString(dr.GetOrdinal("ResourceName"));
                            resourceData.Add(resource);
                        }
                        conn.Close();
                    }
                }
            }

            return resourceData;
        }

        /// <summary>
        /// Returns all active teams sorted by name, using a fresh connection on each call; a NULL
        /// TeamName makes GetString throw.
        /// </summary>
        private List<TeamModel> GetTeamData()
        {
            var teamData = new List<TeamModel>();
            using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnectionString"].ConnectionString))
            {
                using (SqlCommand cmd = new SqlCommand("SELECT TeamName, TeamId FROM Teams WHERE IsActive = 1 ORDER BY TeamName", conn))
                {
                    conn.Open();
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            var team = new TeamModel();
                            team.TeamId = dr.GetInt32(dr.GetOrdinal("TeamId"));
                            team.TeamName = dr.GetString(dr.GetOrdinal("TeamName"));
                            teamData.Add(team);
                        }
                        conn.Close();
                    }
                }
            }

            return teamData;
        }

        /// <summary>
        /// Flat task record for the in-memory list; dates are strings, and TeamId is a string here,
        /// unlike the int TeamId in TaskData.
        /// </summary>
        public class SelfData
        {
            public string StartDate { get; set; }
            public string EndDate { get; set; }
            public int Id { get; set; }
            public string Name { get; set; }
            public int Duration { get; set; }
            public int PercentDone { get; set; }
            public string Predecessor { get; set; }
            public string BaselineStartDate { get; set; }
            public string BaselineEndDate { get; set; }
            public int? ParentId { get; set; }
            public List<int> Resources { get; set; }
            public string WBS { get; set; }
            public bool Investigate { get; set; }
            public string TeamId { get; set; }
            public string TeamName { get; set; }
            public string ResourceName { get; set; }

        }

        public class GanttSelfData
        {
            /// <summary>
            /// Builds the fixed list anew on each call: two root tasks, Ids 1 and 5 with no
            /// ParentId, and seven children that point to them through ParentId.
            /// </summary>
            public static List<SelfData> GetData()
            {
                List<SelfData> selfData = new List<SelfData>();
                //Here SelfData is a collection class.
                //Selfdata.Id corresponds to task ID
                //Selfdata.ParentID corresponds to parent task ID
                //Selfdata.Name corresponds to task name
                //Selfdata.StartDate corresponds to task start date
                //Selfdata.EndDate corresponds to task end date
                //Selfdata.Duration corresponds to task duration
                //Selfdata.PercentDone corresponds to task progress
                //Selfdata.Predecessor corresponds to task predecessor
                //Selfdata.BaselineStartDate corresponds to task baseline start date
                //Selfdata.BaselineEndDate corresponds to task baseline end date
                //Selfdata.WBS - Work Breakdown Structure
                selfData.Add(new SelfData { Id = 1, Name = "Parent Task 1", StartDate = "2/2/2016", EndDate = "3/01/2014", Duration = 5, PercentDone = 40, ResourceName = "", WBS = "", Investigate = true, TeamName = "" });
                selfData.Add(new SelfData { Id = 2, Name = "Child Task 1", StartDate = "2/23/2014", Duration = -1, PercentDone = 40, ParentId = 1, ResourceName = "", WBS = "", TeamName = "" });
                selfData.Add(new SelfData { Id = 3, Name = "Child Task 2", StartDate = "02/23/2014", Duration = 5, PercentDone = 40, ParentId = 1, ResourceName = "", WBS = "", Investigate = false, TeamName = "" });
                selfData.Add(new SelfData { Id = 4, Name = "Child Task 3", StartDate = "02/23/2014", Duration = 5, PercentDone = 40, ParentId = 1, ResourceName = "", WBS = "", Investigate = true, TeamName = "" });
                // ParentId = null marks this entry as the second root, and Ids 6 to 9 below name
                // it as their parent.
                selfData.Add(new SelfData { Id = 5, Name = "Parent Task 2", StartDate = "03/14/2014", Duration = 5, PercentDone = 40, ParentId = null, WBS = "", ResourceName = "", Investigate = true, TeamName = "" });
                selfData.Add(new SelfData { Id = 6, Name = "Child Task 1", StartDate = "03/02/2014", Duration = 5, PercentDone = 40, ParentId = 5, WBS = "", ResourceName = "", Investigate = false, TeamName = "" });
                selfData.Add(new SelfData { Id = 7, Name = "Child Task 2", StartDate = "03/02/2014", Duration = 5, PercentDone = 40, ParentId = 5, WBS = "", ResourceName = "Resource1", Investigate = true, TeamName = "" });
                selfData.Add(new SelfData { Id = 8, Name = "Child Task 3", StartDate = "03/02/2014", Duration = 5, PercentDone = 40, ParentId = 5, ResourceName = "Resource3", WBS = "", Investigate = true, TeamName = "" });
                selfData.Add(new SelfData { Id = 9, Name = "Child Task 4", StartDate = "03/02/2014", Duration = 5, PercentDone = 40, ParentId = 5, WBS = "", ResourceName = "Resource4", Investigate = true, TeamName = "" });

                return selfData;
            }
        }

        /// <summary>
        /// Builds the PDF settings on each request and exports the chart's current Model with the
        /// DataSource filled in Page_Load; the locale is read from the "locale" entry of the event
        /// arguments, so the exported text follows the chart's locale.
        /// </summary>
        protected void GanttControlExporting_ServerPdfExporting(object sender, GanttEventArgs e)
        {
            //Create a instance for PDF export.
            PdfExport pdfExport = new PdfExport();
            //Create a instance for GanttPdfExportSettings
            GanttPdfExportSettings pdfExportSettings = new GanttPdfExportSettings();
            //Enable template columns.
            pdfExportSettings.IncludeTemplateColumn = true;
            //Enable footer for export document.
            pdfExportSettings.EnableFooter = true;
            //Set customized text for project name which is displayed in footer.
            pdfExportSettings.ProjectName = "Project Tracker";
            //Get the locale of the Gantt.
            pdfExportSettings.Locale = e.Arguments["locale"].ToString();
            //Dyanmically update the theme of export document.
            pdfExportSettings.Theme = GanttExportTheme.Theme5;
            // Export the Gantt instance
            pdfExport.Export(this.GanttControlExporting.Model, this.GanttControlExporting.DataSource, pdfExportSettings, "Gantt");
        }

        //Handle custom excel exporting event
        protected void GanttControlExporting_ServerExcelExporting(object sender, GanttEventArgs e)
        {
            //Create a new instance for excel export.
            ExcelExport exp = new ExcelExport();
            //Create a instance for gantt export settings
            GanttExportSettings ganttExportSettings = new GanttExportSettings();
            //Dyanmically update the theme of export document.
            ganttExportSettings.Theme = ExportTheme.Theme5;

            // Writes the same bound data as an Excel 2010 workbook named Export.xlsx, using the
            // same theme number as the PDF export.
            exp.Export(this.GanttControlExporting.Model, this.GanttControlExporting.DataSource, "Export.xlsx", ExcelVersion.Excel2010, ganttExportSettings);

        }
    }
}
