/*
 * Id and display name pair for a contact; its setters are assembly-internal.
 */
using System.Web;

namespace Sample
{
    public class ResourceInfo
    {
        public int ResourceId { get; internal set; }
        public string ResourceName { get; internal set; }
    }
}
