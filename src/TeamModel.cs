/*
 * Id and name pair for a team; its setters are assembly-internal.
 */
using System.Web;

namespace Sample
{
    public class TeamModel
    {
        public int TeamId { get; internal set; }
        public string TeamName { get; internal set; }
    }
}
