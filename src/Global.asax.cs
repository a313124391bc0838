using System;
using System.Web;
using System.Web.Routing;
using System.Web.Security;
using System.Web.SessionState;

namespace Sample
{
    public class Global : System.Web.HttpApplication
    {
        /// <summary>
        /// Runs once per application domain, before any request is served.
        /// </summary>
        void Application_Start(object sender, EventArgs e)
        {
            // Code that runs on application startup
            AuthConfig.RegisterOpenAuth();
            // Friendly URL routes are registered here at startup, so pages resolve without their
            // .aspx extension.
            RouteConfig.RegisterRoutes(RouteTable.Routes);
        }

        void Application_End(object sender, EventArgs e)
        {
            //  Code that runs on application shutdown

        }

        void Application_Error(object sender, EventArgs e)
        {
            // Code that runs when an unhandled error occurs

        }
    }
}
