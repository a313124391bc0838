/*
 * Startup hook whose body is empty, so calling it changes nothing.
 */
using System.Security.Claims;
using System.Web;

namespace Sample
{
    internal static class AuthConfig
    {
        public static void RegisterOpenAuth()
        {
        }
    }
}
