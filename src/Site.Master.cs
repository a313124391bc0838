/*
 * Code-behind for the main master page; it declares two anti-XSRF key names and a token field, and
 * its Init, PreLoad and Load handlers have empty bodies.
 */
using System;
using System.Web;
using System.Web.UI;

namespace Sample
{
    public partial class SiteMaster : MasterPage
    {
        private const string AntiXsrfTokenKey = "__AntiXsrfToken";
        private const string AntiXsrfUserNameKey = "__AntiXsrfUserName";
        private string _antiXsrfTokenValue;

        protected void Page_Init(object sender, EventArgs e)
        {
            
        }

        protected void master_Page_PreLoad(object sender, EventArgs e)
        {
        }

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
