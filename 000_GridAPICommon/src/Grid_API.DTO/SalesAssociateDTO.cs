/*
 * Holds a sales associate's profile as one flat, settable bag: names and contact details, a street
 * and a mailing address, primary and secondary areas, experience and volume figures, audit fields,
 * and login data such as token, user and client ids. Most values, dates and counts included, are
 * strings. Only Isactive, IsBroker and IsRealtor are bools, and Address, MailAddress and the two
 * area lists are nested objects.
 */
using System.Collections.Generic;

namespace Grid_API.DTO
{
    public class SalesAssociateDTO
    {
        public AddressDTO Address { get; set; }
        public string AlternateEmailAddress { get; set; }
        public string AlternatePhoneNumber { get; set; }
        /// <summary>
        /// Area and SecondaryArea are separate lists of the same AreaDTO type. Neither is created
        /// here, so each stays null until it is set.
        /// </summary>
        public List<AreaDTO> Area { get; set; }
        public string AverageListingsPerMonth { get; set; }
        public string BrokerExperienceInYears { get; set; }
        public string ClientID { get; set; }
        public string CreatedBy { get; set; }
        public string CreatedOn { get; set; }
        public string DateOfBirth { get; set; }
        public string DisplayName { get; set; }
        public string EmailID { get; set; }
        public string FirstName { get; set; }
        public string Gender { get; set; }
        public string HearAboutUs { get; set; }
        public bool Isactive { get; set; }
        public bool IsBroker { get; set; }
        public bool IsRealtor { get; set; }
        public string LastModifiedOn { get; set; }
        public string LastName { get; set; }
        public string LoginSource { get; set; }
        public MailAddressDTO MailAddress { get; set; }
        public string ModifiedBy { get; set; }
        public string PhoneNumber { get; set; }
        public string RealEstateCompanyName { get; set; }
        public string RealtorExperienceInYears { get; set; }
        public string SalesAssociateID { get; set; }
        public string Salutation { get; set; }
        public List<AreaDTO> SecondaryArea { get; set; }
        public string ServiceProvider { get; set; }
        public string SmsAddress { get; set; }
        public string Title { get; set; }
        public string TokenID { get; set; }
        public string UserID { get; set; }
        public string UserName { get; set; }
        public string UserPhoto { get; set; }
        public string UserType { get; set; }
        public string VideosSoldPerMonth { get; set; }
    }
}
