/*
 * Code-behind for the mobile master page; its Load handler does nothing.
 */
using System;
using Microsoft.AspNet.FriendlyUrls.Resolvers;

namespace Sample
{
    public partial class Site_Mobile : System.Web.UI.MasterPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
