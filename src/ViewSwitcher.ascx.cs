using System;
using System.Web;
using System.Web.Routing;
using System.Web.UI;
using Microsoft.AspNet.FriendlyUrls.Resolvers;

namespace Sample
{
    public partial class ViewSwitcher : UserControl
    {
        protected string CurrentView { get; private set; }
        protected string AlternateView { get; private set; }
        protected string SwitchUrl { get; private set; }

        /// <summary>
        /// Sets the names of the current and alternate views and the link that swaps between them.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Determine which view we're using and which is the alternate view
            bool isMobileView = WebFormsFriendlyUrlResolver.IsMobileView(new HttpContextWrapper(Context));
            CurrentView = isMobileView ? "Mobile" : "Desktop";
            AlternateView = isMobileView ? "Desktop" : "Mobile";

            // Determine if the alternate view is accessible (i.e. if a SwitchView route has been registered)
            const string routeName = "AspNet.FriendlyUrls.SwitchView";
            // Without the switch route the control hides itself, so SwitchUrl stays null.
            RouteBase switchRoute = RouteTable.Routes[routeName];
            if (switchRoute == null)
            {
                Visible = false;
                return;
            }

            // Figure out the URL for the alternate view
            string url = GetRouteUrl(routeName, new { newView = AlternateView });
            // The raw URL is encoded so its own query string survives as a single ReturnUrl value.
            url += "?ReturnUrl=" + HttpUtility.UrlEncode(Request.RawUrl);
            SwitchUrl = url;
        }
    }
}
