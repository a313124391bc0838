/*
 * Id and name pair for a status; its setters are assembly-internal.
 */
using System.Web;

namespace Sample.WebServices
{
    public class StatusModel
    {
        public int StatusId { get; internal set; }
        public string StatusName { get; internal set; }
    }
}
