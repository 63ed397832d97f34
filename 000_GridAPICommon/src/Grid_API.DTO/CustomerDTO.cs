/*
 * Carries a customer's full profile on top of UserDTO's members: contact data, home, business and
 * mail addresses, brokerage and office, service areas, volume-buy and ambassador balances,
 * schedule dates, and paid, unpaid, complete and incomplete work orders. Nested objects and lists
 * are null on a new instance and every amount is a string, so readers check for null and parse
 * before arithmetic.
 */
using Brarolio.Service_DTO;
using System.Collections.Generic;

namespace Grid_API.DTO
{
    public class CustomerDTO : UserDTO
    {
        public AddressDTO Address { get; set; }
        public string AgentId { get; set; }
        /// <summary>
        /// AgentNotPaid and AgentPaid are separate lists, and nothing keeps a work order out of
        /// both.
        /// </summary>
        public List<WorkOrderBasicInfo> AgentNotPaid { get; set; }
        public List<WorkOrderBasicInfo> AgentPaid { get; set; }
        public string AlternateEmailAddress { get; set; }
        public string AlternatePhoneNumber { get; set; }
        public string AmbassadorAvailableAmount { get; set; }
        public List<AreaDTO> Area { get; set; }
        public string BrandAmbassadorId { get; set; }
        public BrokerageDTO Brokerage { get; set; }
        public BrokerageOffice BrokerageOffice { get; set; }
        public AddressDTO BusinessAddress { get; set; }
        public string ClientID { get; set; }
        public string CreatedByUserID { get; set; }
        public string EditPreference { get; set; }
        public bool HasBrokerCredit { get; set; }
        public bool Isactive { get; set; }
        /// <summary>
        /// A bool here but a string on AddressDTO, so copying between them needs a conversion.
        /// </summary>
        public bool IsMailingAddressSameAsHome { get; set; }
        public bool IsZillowPremierAgent { get; set; }
        public string LastName { get; set; }
        public MailAddressDTO MailAddress { get; set; }
        public string NewYearSharedVolumeBuyAvailableAmount10 { get; set; }
        public string NewYearSharedVolumeBuyAvailableAmount15 { get; set; }
        public string NewYearSharedVolumeBuyAvailableAmount20 { get; set; }
        public string NewYearVolumeBuyAvailableAmount10 { get; set; }
        public string NewYearVolumeBuyAvailableAmount15 { get; set; }
        public string NewYearVolumeBuyAvailableAmount20 { get; set; }
        public bool PayableAuthorized { get; set; }
        public string PhoneNumber { get; set; }
        public string PreferreBrokerBalance { get; set; }
        /// <summary>
        /// Three scheduled dates as separate strings, none parsed or ordered here.
        /// </summary>
        public string ScheduledDate_1 { get; set; }
        public string ScheduledDate_2 { get; set; }
        public string ScheduledDate_3 { get; set; }
        public List<AreaDTO> SecondaryArea { get; set; }
        public string SharedVolumeBuyAvailableAmount10 { get; set; }
        public string SharedVolumeBuyAvailableAmount15 { get; set; }
        public string SharedVolumeBuyAvailableAmount20 { get; set; }
        public string UserName { get; set; }
        public string UserTitle { get; set; }
        public string UserWebsite { get; set; }
        /// <summary>
        /// VolumeBuyAvailableAmount and its suffixed variants are independent strings; none is
        /// computed from another here.
        /// </summary>
        public string VolumeBuyAvailableAmount { get; set; }
        public string VolumeBuyAvailableAmount10 { get; set; }
        public string VolumeBuyAvailableAmount15 { get; set; }
        public string VolumeBuyAvailableAmount20 { get; set; }
        public List<WorkOrderBasicInfo> WorkOrderComplete { get; set; }
        public List<WorkOrderBasicInfo> WorkOrderInComplete { get; set; }
    }
}
