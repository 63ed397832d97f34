/*
 * Describes one subscription package of an agent; IsActive and IsDeleted are strings rather than
 * bools, and NoOfPackages is the only numeric property.
 */
namespace Grid_API.DTO
{
    public class AgentSubscriptionPackages
    {
        public string AgentID { get; set; }
        public string ClientID { get; set; }
        public string CostOfSubscription { get; set; }
        public string IsActive { get; set; }
        public string IsDeleted { get; set; }
        public int NoOfPackages { get; set; }
        public string PackageID { get; set; }
        public string PackageName { get; set; }
        public string SubscriptionID { get; set; }
    }
}
