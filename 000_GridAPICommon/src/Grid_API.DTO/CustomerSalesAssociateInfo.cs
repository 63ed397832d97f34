/*
 * Pairs one user's contact strings with the ID and name of a sales associate; all seven properties
 * are strings and stay null until set.
 */
namespace Grid_API.DTO
{
    public class CustomerSalesAssociateInfo
    {
        public string AgentId { get; set; }
        public string DisplayName { get; set; }
        public string EmailID { get; set; }
        public string PhoneNumber { get; set; }
        public string SalesAssociateID { get; set; }
        public string SalesAssociateName { get; set; }
        public string UserID { get; set; }
    }
}
