/*
 * One earning credited to a user, with its amount and the agent and artist due amounts as strings,
 * plus its type labels.
 */
namespace Grid_API.DTO
{
    public class BrandAmbassadorEarning
    {
        public string AgentDueAmount { get; set; }
        public string Amount { get; set; }
        public string ArtistDueAmount { get; set; }
        public string CreditedOn { get; set; }
        public string IncomeType { get; set; }
        public string Type { get; set; }
        public string UserId { get; set; }
        public string UserName { get; set; }
    }
}
