/*
 * Id and name pair for a role; only RoleName is publicly settable.
 */
using System.Web;

namespace Sample.WebServices
{
    public class RoleModel
    {
        public int RoleId { get; internal set; }
        public string RoleName { get; set; }
    }
}
