/*
 * Describes a stored subscription: its id, name, description and price, its client, its created
 * and modified audit fields, and active and deleted flags. Every value, the flags included, is a
 * string.
 */
namespace Grid_API.DTO
{
    public class SubscriptionDetailsDTO
    {
        public string ClientID { get; set; }
        public string CreatedBy { get; set; }
        public string CreatedOn { get; set; }
        public string IsActive { get; set; }
        public string IsDeleted { get; set; }
        public string LastModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
        public string SubscriptionDescription { get; set; }
        public string SubscriptionID { get; set; }
        public string SubscriptionName { get; set; }
        public string SubscriptionPrice { get; set; }
    }
}
