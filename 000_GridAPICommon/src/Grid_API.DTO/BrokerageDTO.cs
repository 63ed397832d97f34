/*
 * Describes a brokerage firm with contact details, logo, offices, partner and lead-gen flags, and
 * PackageIds. PackageIds is one string rather than a list, BrokerageOffices is null until set, and
 * each office carries its own IsDeleted flag.
 */
using System.Collections.Generic;

namespace Grid_API.DTO
{
    public class BrokerageDTO
    {
        public string AgentBrokerageLogo { get; set; }
        public string ArtistFirmID { get; set; }
        public string BrokerageContactNumber { get; set; }
        public string BrokerageEmailId { get; set; }
        public string BrokerageFirmId { get; set; }
        public string BrokerageFirmName { get; set; }
        public List<BrokerageOffice> BrokerageOffices { get; set; }
        public string BrokerageWebsite { get; set; }
        public string ClientID { get; set; }
        public string EditPreference { get; set; }
        public bool IsPreferredPartner { get; set; }
        public bool LeadGen { get; set; }
        public string PackageIds { get; set; }
        public string TokenID { get; set; }
    }
}
