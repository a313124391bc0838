// Stand-in for Microsoft.AspNet.FriendlyUrls, which no registry here serves: pages reached
// without their .aspx extension, and the desktop/mobile view switch that RouteConfig and
// ViewSwitcher use. Only the members the site calls.
using System.IO;
using System.Web;
using System.Web.Compilation;
using System.Web.Hosting;
using System.Web.Routing;
using System.Web.UI;
using Microsoft.AspNet.FriendlyUrls.Resolvers;

namespace Microsoft.AspNet.FriendlyUrls
{
    public static class FriendlyUrlsExtensions
    {
        /// <summary>
        /// Adds the SwitchView route and a route that serves ~/Name.aspx at /Name.
        /// </summary>
        public static void EnableFriendlyUrls(this RouteCollection routes)
        {
            routes.Add("AspNet.FriendlyUrls.SwitchView", new Route("SwitchView/{newView}", new SwitchViewHandler()));
            routes.Add(new FriendlyUrlRoute());
        }
    }

    /// <summary>
    /// Matches a URL whose .aspx page exists; while the mobile view is chosen the page gets the
    /// .Mobile.Master beside its own master page.
    /// </summary>
    internal class FriendlyUrlRoute : RouteBase, IRouteHandler
    {
        public override RouteData GetRouteData(HttpContextBase httpContext)
        {
            string page = httpContext.Request.AppRelativeCurrentExecutionFilePath + ".aspx";
            if (!HostingEnvironment.VirtualPathProvider.FileExists(page))
            {
                return null;
            }

            var routeData = new RouteData(this, this);
            routeData.DataTokens["page"] = page;
            return routeData;
        }

        public override VirtualPathData GetVirtualPath(RequestContext requestContext, RouteValueDictionary values)
        {
            return null;
        }

        public IHttpHandler GetHttpHandler(RequestContext requestContext)
        {
            var page = (Page)BuildManager.CreateInstanceFromVirtualPath((string)requestContext.RouteData.DataTokens["page"], typeof(Page));
            if (WebFormsFriendlyUrlResolver.IsMobileView(requestContext.HttpContext))
            {
                page.PreInit += delegate
                {
                    string mobileMaster = Path.ChangeExtension(page.MasterPageFile, ".Mobile.Master");
                    if (HostingEnvironment.VirtualPathProvider.FileExists(mobileMaster))
                    {
                        page.MasterPageFile = mobileMaster;
                    }
                };
            }

            return page;
        }
    }

    /// <summary>
    /// Remembers the view named in the URL for this browser and goes back to ReturnUrl.
    /// </summary>
    internal class SwitchViewHandler : IRouteHandler, IHttpHandler
    {
        private RequestContext request;

        public bool IsReusable
        {
            get { return false; }
        }

        public IHttpHandler GetHttpHandler(RequestContext requestContext)
        {
            return new SwitchViewHandler { request = requestContext };
        }

        public void ProcessRequest(HttpContext context)
        {
            context.Response.Cookies.Add(new HttpCookie(WebFormsFriendlyUrlResolver.ViewCookie, (string)request.RouteData.Values["newView"]));
            context.Response.Redirect(context.Request.QueryString["ReturnUrl"], false);
        }
    }
}

namespace Microsoft.AspNet.FriendlyUrls.Resolvers
{
    public class WebFormsFriendlyUrlResolver
    {
        internal const string ViewCookie = "FriendlyUrls.View";

        /// <summary>
        /// The view chosen through SwitchView, else whether the browser is a mobile device.
        /// </summary>
        public static bool IsMobileView(HttpContextBase httpContext)
        {
            HttpCookie view = httpContext.Request.Cookies[ViewCookie];
            return view != null ? view.Value == "Mobile" : httpContext.Request.Browser.IsMobileDevice;
        }
    }
}
