/*
 * Wraps agent subscriptions with a Message and a Count that is set apart from the list's length.
 */
using System.Collections.Generic;

namespace Grid_API.DTO
{
    public class AgentSubscriptionPackagesList
    {
        public int Count { get; set; }
        public List<AgentSubscriptionPackages> ListOfAgentSubscriptions { get; set; }
        public string Message { get; set; }
    }
}
