/*
 * Carries an agent's profile together with brokerage contact details, lead-gen and suspension
 * flags and work-order counts. Every value is a string except the three bool flags, so counts such
 * as NotPaidCount and TotalWorkOrdersCount need parsing before arithmetic, and DateOfBirth is
 * unparsed text.
 */
namespace Grid_API.DTO
{
    public class AgentDTO
    {
        public string AgentBrokerageLogo { get; set; }
        public string AgentId { get; set; }
        public string AgentType { get; set; }
        public string BrokerageContactNumber { get; set; }
        public string BrokerageEmailId { get; set; }
        public string BrokerageFirmAddress { get; set; }
        public string BrokerageFirmId { get; set; }
        public string BrokerageFirmName { get; set; }
        public string BrokerageWebsite { get; set; }
        public string CoAgentName { get; set; }
        public string CoAgentProfileImage { get; set; }
        public string DateOfBirth { get; set; }
        public string DisplayName { get; set; }
        public string EmailId { get; set; }
        public string FirstName { get; set; }
        public string Gender { get; set; }
        /// <summary>
        /// False on a new instance, like IsSuspended and IsZillowPremierAgent.
        /// </summary>
        public bool IsLeadGenEnabled { get; set; }
        public bool IsSuspended { get; set; }
        public bool IsZillowPremierAgent { get; set; }
        public string LastName { get; set; }
        public string NotPaidCount { get; set; }
        /// <summary>
        /// An ordinary string property; this type neither hashes nor masks it.
        /// </summary>
        public string Password { get; set; }
        public string PhoneNumber { get; set; }
        public string SalesAssociateId { get; set; }
        public string Salutation { get; set; }
        public string Title { get; set; }
        public string TotalWorkOrdersCount { get; set; }
        public string UserId { get; set; }
        public string UserName { get; set; }
        public string UserPhoto { get; set; }
    }
}
