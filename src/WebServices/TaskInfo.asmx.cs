/*
 * Script-callable web service that returns the active contacts and the active teams as lists, each
 * headed by a blank entry with id 0. The constructor opens one connection per service instance.
 * Both web methods run their query on that connection, and Dispose closes it. Both methods accept
 * HTTP GET and cache their response for 30 seconds.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.Script.Serialization;
using System.Web.Services;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;

namespace Sample.WebServices
{
    [WebService(Namespace = "http://tempurl.net/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    [System.Web.Script.Services.ScriptService]
    public class TaskInfo : System.Web.Services.WebService, IDisposable
    {
        /// <summary>
        /// Shared by both web methods; each reader is disposed before its method returns, which
        /// leaves the connection free for the next command.
        /// </summary>
        SqlConnection conn = null;
        /// <summary>
        /// Opens the connection eagerly, so a missing connection string or an unreachable server
        /// makes construction fail before any method runs.
        /// </summary>
        public TaskInfo()
        {
            conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnectionString"].ConnectionString);
            conn.Open();
        }

        /// <summary>
        /// CacheDuration = 30 lets ASP.NET reuse a response for 30 seconds, so a newly activated
        /// contact can take up to that long to appear.
        /// </summary>
        [WebMethod(CacheDuration = 30, Description = "Return Resources", EnableSession = false)]
        [System.Web.Script.Services.ScriptMethod(UseHttpGet = true)]
        public List<ResourceInfo> GetResources()
        {
            string queryString = @"SELECT ContactId AS ResourceId, ContactLastName + ', ' + ContactFirstName AS ResourceName FROM [Names] WHERE [Names].IsActive=1 ORDER BY ContactLastName, ContactFirstName";

            List<ResourceInfo> resources = new List<ResourceInfo>();
            // The blank entry with id 0 always comes first; with two active contacts the result
            // has three items.
            resources.Add(new ResourceInfo { ResourceId = 0, ResourceName = "" });
            using (SqlCommand cmd = new SqlCommand(queryString, conn))
            {
                // The using statement covers the while loop, so the reader is closed once all rows
                // have been read.
                using (SqlDataReader rdr = cmd.ExecuteReader())
                while (rdr.Read())
                {
                    resources.Add(new ResourceInfo { ResourceId = rdr.GetInt32(rdr.GetOrdinal("ResourceId")), ResourceName = rdr.GetString(rdr.GetOrdinal("ResourceName")) });
                }
            }

            return resources;
        }


        [WebMethod(CacheDuration = 30, Description = "Return Teams", EnableSession = false)]
        [System.Web.Script.Services.ScriptMethod(UseHttpGet = true)]
        public List<TeamModel> GetTeams()
        {
            string queryString = @"SELECT TeamId, TeamName FROM [Teams] WHERE [Teams].IsActive=1 ORDER BY TeamName";

            List<TeamModel> teams = new List<TeamModel>();
            // The same leading blank entry as in GetResources.
            teams.Add(new TeamModel { TeamId = 0, TeamName = "" });
            using (SqlCommand cmd = new SqlCommand(queryString, conn))
            {
                using (SqlDataReader rdr = cmd.ExecuteReader())
                while (rdr.Read())
                {
                    teams.Add(new TeamModel { TeamId = rdr.GetInt32(rdr.GetOrdinal("TeamId")), TeamName = rdr.GetString(rdr.GetOrdinal("TeamName")) });
                }
            }

            return teams;
        }

        /// <summary>
        /// Closes the connection and skips the finalizer, because cleanup has already run.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the disposing path closes the connection; the finalizer passes false and touches no
        /// managed objects.
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                conn.Close();
            }
        }
        ~TaskInfo()
        {
            Dispose(false);
        }
    }
}
