/*
 * Input for a subscription change: OperationType selects the action, and the rest give the
 * subscription's id, name, description and price, its client and the modifier.
 */
namespace Grid_API.DTO
{
    public class SubscriptionDTO
    {
        public string ClientID { get; set; }
        public string ModifiedBy { get; set; }
        public string OperationType { get; set; }
        public string SubscriptionDescription { get; set; }
        public string SubscriptionID { get; set; }
        public string SubscriptionName { get; set; }
        public string SubscriptionPrice { get; set; }
    }
}
