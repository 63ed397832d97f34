/*
 * Holds an amount and agent and artist due amounts as strings.
 */
namespace Grid_API.DTO
{
    public class BrandAmbassadorSummary
    {
        public string AgentDueAmount { get; set; }
        public string Amount { get; set; }
        public string ArtistDueAmount { get; set; }
    }
}
