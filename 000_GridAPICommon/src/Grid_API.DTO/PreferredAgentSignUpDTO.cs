/*
 * One sign-up row: display name, level, referral source, status and creation date, all as strings.
 */
namespace Grid_API.DTO
{
    public class PreferredAgentSignUpDTO
    {
        public string CreatedOn { get; set; }
        public string DisplayName { get; set; }
        public string ID { get; set; }
        public string Preferred_Agent_Level { get; set; }
        public string Referral_Source { get; set; }
        public string Status { get; set; }
    }
}
