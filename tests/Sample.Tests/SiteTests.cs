/*
 * Integration tests that drive the running site over HTTP at a fixed local address, through one
 * HttpClient per test instance. Since xUnit builds a new instance for each test, cookies such as
 * the chosen view never carry from one test to another. ServiceList calls the ASMX service and
 * flattens its JSON into "Id:Name" strings. ChartRows scrapes the chart table into column-to-text
 * maps. Export replays the page's hidden form fields plus one button name, so the POST acts as a
 * click on that export button.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using UglyToad.PdfPig;
using Xunit;

namespace Sample.Tests
{
    /// <summary>
    /// Drives the site that start.sh serves, as its users and page script do.
    /// </summary>
    public class SiteTests
    {
        private const string Site = "http://127.0.0.1:8080";
        private static readonly string[] TopLevelTasks = { "Kickoff", "Plan", "Design", "Build", "Release" };
        /// <summary>
        /// The cookie container keeps the view cookie that SwitchView sets, so the redirected
        /// request and later requests in the same test see the chosen view.
        /// </summary>
        private readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });

        private Task<string> Get(string url)
        {
            return client.GetStringAsync(Site + url);
        }

        private async Task<List<string>> ServiceList(string method, string name)
        {
            // The body is empty but typed as application/json, which makes the script service
            // answer in JSON with its result wrapped under the property d.
            var request = new HttpRequestMessage(HttpMethod.Get, Site + "/WebServices/TaskInfo.asmx/" + method) { Content = new StringContent("") };
            request.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
            string json = await (await client.SendAsync(request)).Content.ReadAsStringAsync();
            // Each item becomes "Id:Name": ResourceId 4 with ResourceName "Babbage, Charles" gives
            // "4:Babbage, Charles", and a null name gives "0:" for the blank entry.
            return JsonDocument.Parse(json).RootElement.GetProperty("d").EnumerateArray()
                .Select(item => item.GetProperty(name + "Id").GetInt32() + ":" + item.GetProperty(name + "Name").GetString()).ToList();
        }

        /// <summary>
        /// The chart's rows as column name to cell text.
        /// </summary>
        private static List<Dictionary<string, string>> ChartRows(string html)
        {
            // The non-greedy patterns pair each tag with its nearest closing tag and match only
            // bare tr, th and td tags without attributes. Cell text is HTML-decoded, so "&amp;"
            // compares as "&".
            List<string[]> rows = Regex.Matches(html, "<tr>(.*?)</tr>").Select(row =>
                Regex.Matches(row.Groups[1].Value, "<t[hd]>(.*?)</t[hd]>").Select(cell => WebUtility.HtmlDecode(cell.Groups[1].Value)).ToArray()).ToList();
            // The first row is the header. Every later row is zipped with it into a column name to
            // cell text map, and Zip stops at the shorter of the two rows.
            return rows.Skip(1).Select(row => rows[0].Zip(row).ToDictionary(cell => cell.First, cell => cell.Second)).ToList();
        }

        private async Task<byte[]> Export(string button, string contentType)
        {
            string page = await Get("/");
            // The pattern expects the attributes in the order type, name, id, value. It gathers
            // the view state and the other hidden fields the postback needs.
            var form = Regex.Matches(page, "<input type=\"hidden\" name=\"([^\"]*)\" id=\"[^\"]*\" value=\"([^\"]*)\"")
                .ToDictionary(input => input.Groups[1].Value, input => input.Groups[2].Value);
            // The key is the button's full unique name, built from the master page's content
            // placeholder and the Gantt control's ID. Posting it makes the server raise that
            // button's click.
            form["ctl00$MainContent$GanttControlExporting$" + button] = "Export";
            HttpResponseMessage response = await client.PostAsync(Site + "/Default.aspx", new FormUrlEncodedContent(form));
            // The media type is checked first, so a returned error page fails here rather than in
            // the parsing that follows.
            Assert.Equal(contentType, response.Content.Headers.ContentType.MediaType);
            return await response.Content.ReadAsByteArrayAsync();
        }

        [Fact]
        public async Task GetResourcesListsTheBlankEntryThenActivePeopleByLastThenFirstName()
        {
            Assert.Equal(new[] { "0:", "4:Babbage, Charles", "5:Hopper, Anne", "2:Hopper, Grace", "1:Lovelace, Ada" }, await ServiceList("GetResources", "Resource"));
        }

        [Fact]
        public async Task GetTeamsListsTheBlankEntryThenActiveTeamsByName()
        {
            Assert.Equal(new[] { "0:", "4:Assurance", "2:Build", "1:Design" }, await ServiceList("GetTeams", "Team"));
        }

        [Fact]
        public async Task ChartShowsTheTopLevelTasksOfTheProjectByStartDateThenId()
        {
            List<Dictionary<string, string>> rows = ChartRows(await Get("/"));
            Assert.Equal(TopLevelTasks, rows.Select(row => row["TaskName"]));
            // The indexes follow TopLevelTasks: 1 is Plan, 2 is Design, 3 is Build and 4 is
            // Release.
            Dictionary<string, string> plan = rows[1], design = rows[2], build = rows[3];
            Assert.Equal(new[] { "2/3/2016", "2/8/2016", "Lovelace, Ada", "Design" }, new[] { plan["StartDate"], plan["EndDate"], plan["ResourceName"], plan["TeamName"] });
            Assert.Equal(new[] { "11/21/2016", "Hopper, Anne" }, new[] { rows[4]["StartDate"], rows[4]["ResourceName"] });
            // A task with no resource or team shows an empty cell, because the stub writes null
            // values as empty text.
            Assert.Equal("", design["ResourceName"]);
            Assert.Equal("", build["TeamName"]);
        }

        [Fact]
        public async Task PdfExportHoldsTheTasksAndTheProjectNameFooter()
        {
            using (PdfDocument pdf = PdfDocument.Open(await Export("PdfExport", "application/pdf")))
            {
                string text = string.Join("\n", pdf.GetPages().Select(page => page.Text));
                Assert.All(TopLevelTasks, task => Assert.Contains(task, text));
                // A task not in TopLevelTasks must be absent, so only the top-level rows are
                // exported.
                Assert.DoesNotContain("Draw screens", text);
                Assert.Contains("Project Tracker", text);
            }
        }

        [Fact]
        public async Task ExcelExportIsAWorkbookHoldingTheTasks()
        {
            using (var workbook = new ZipArchive(new MemoryStream(await Export("ExcelExport", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet"))))
            {
                string strings = new StreamReader(workbook.GetEntry("xl/sharedStrings.xml").Open()).ReadToEnd();
                // An .xlsx file is a zip archive whose text cells sit in the shared strings table.
                // "TaskName" is there because the header row is exported along with the tasks.
                Assert.All(TopLevelTasks.Append("TaskName"), task => Assert.Contains("<t>" + task + "</t>", strings));
                Assert.NotNull(workbook.GetEntry("xl/worksheets/sheet1.xml"));
            }
        }

        [Fact]
        public async Task FriendlyUrlServesThePageWithoutItsExtension()
        {
            Assert.Equal(TopLevelTasks, ChartRows(await Get("/Default")).Select(row => row["TaskName"]));
            // No NoSuchPage.aspx exists, so the friendly route does not match and the request ends
            // in 404.
            Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync(Site + "/NoSuchPage")).StatusCode);
        }

        [Fact]
        public async Task ViewSwitcherSwitchesToMobileAndBackToThePageTheUserCameFrom()
        {
            // Two query parameters check that ReturnUrl keeps the full query, including the "&"
            // between them.
            string page = await Get("/Default?a=1&b=2");
            foreach (string view in new[] { "Mobile", "Desktop" })
            {
                // The href is HTML-decoded because the "&" in ReturnUrl is written as "&amp;".
                string link = WebUtility.HtmlDecode(Regex.Match(page, "<a href=\"([^\"]*)\">Switch to " + view + "</a>").Groups[1].Value);
                HttpResponseMessage response = await client.GetAsync(Site + link);
                // HttpClient follows the redirect, so RequestUri is the final address: the page
                // the user started from.
                Assert.Equal(Site + "/Default?a=1&b=2", response.RequestMessage.RequestUri.ToString());
                page = await response.Content.ReadAsStringAsync();
                Assert.Contains(view + " view", page);
                // The form with client id ctl00_form1 is expected only in the mobile view, which
                // shows that the mobile master page was applied.
                Assert.Equal(view == "Mobile", page.Contains("id=\"ctl00_form1\""));
            }
        }
    }
}
