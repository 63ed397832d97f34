/*
 * Describes one brokerage profile with its contact, branding and media strings, its admin agents
 * and its offices. Five flags start false on a new instance, and the three VolumeBuy values are
 * doubles that start at zero.
 */
using System.Collections.Generic;

namespace Grid_API.DTO
{
    public class PreferredBroker
    {
        /// <summary>
        /// AdminAgents and BrokerageOffices stay null until assigned, so readers must handle both
        /// null and empty lists.
        /// </summary>
        public List<PreferredBrokerAgent> AdminAgents { get; set; }
        public string AgentBrokerageLogo { get; set; }
        public string ArtistFirmID { get; set; }
        public string BioHeroUrl { get; set; }
        public string BioVideoSDUrl { get; set; }
        public string BioVideoUrl { get; set; }
        public string BrokerageContactNumber { get; set; }
        public string BrokerageEmailId { get; set; }
        public string BrokerageFirmId { get; set; }
        public string BrokerageFirmName { get; set; }
        public List<BrokerageOffice> BrokerageOffices { get; set; }
        public string BrokerageWebsite { get; set; }
        public bool HideAmountPaidConfirmation { get; set; }
        public bool IsEnabled { get; set; }
        public bool IsPreferredPartner { get; set; }
        public bool LeadGen { get; set; }
        public string Nickname { get; set; }
        public bool PayableAuthorized { get; set; }
        public string ThemeColor { get; set; }
        /// <summary>
        /// VolumeBuyBalance, VolumeBuyDiscount and VolumeBuyPercent are doubles, so sums of money
        /// kept in them can carry binary rounding error.
        /// </summary>
        public double VolumeBuyBalance { get; set; }
        public double VolumeBuyDiscount { get; set; }
        public double VolumeBuyPercent { get; set; }
    }
}
