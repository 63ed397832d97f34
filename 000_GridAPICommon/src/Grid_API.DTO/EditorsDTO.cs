/*
 * Describes one editor profile as a flat property bag with no logic. Most values are strings,
 * dates included, so nothing here checks their format. The four Accept flags and
 * TurnOffEditingEmails are the only booleans, and they are false on a new instance. Address,
 * MailAddress and the two area lists are nested objects that stay null unless set.
 */
using System.Collections.Generic;

namespace Grid_API.DTO
{
    public class EditorsDTO
    {
        public bool AcceptBusiness { get; set; }
        public bool AcceptCommercial { get; set; }
        public bool AcceptEvent { get; set; }
        public bool AcceptResidential { get; set; }
        public AddressDTO Address { get; set; }
        public string AlternateEmailAddress { get; set; }
        public string AlternatePhoneNumber { get; set; }
        /// <summary>
        /// Area and SecondaryArea are separate lists; a null list and an empty one are distinct
        /// states that a consumer must both handle.
        /// </summary>
        public List<AreaDTO> Area { get; set; }
        public string ClientID { get; set; }
        public string CreatedBy { get; set; }
        public string CreatedOn { get; set; }
        public string DateOfBirth { get; set; }
        public string DisplayName { get; set; }
        public string EditorID { get; set; }
        public string EditorLevel { get; set; }
        public string EmailID { get; set; }
        public string EmpOrFreelance { get; set; }
        public string FirstName { get; set; }
        public string Gender { get; set; }
        public string LastModifiedOn { get; set; }
        public string LastName { get; set; }
        public string LoginSource { get; set; }
        public MailAddressDTO MailAddress { get; set; }
        public string ModifiedBy { get; set; }
        public string PhoneNumber { get; set; }
        public string Salutation { get; set; }
        public List<AreaDTO> SecondaryArea { get; set; }
        public string ServiceProvider { get; set; }
        public string SmsAddress { get; set; }
        public string Title { get; set; }
        public string TokenID { get; set; }
        public bool TurnOffEditingEmails { get; set; }
        public string UserID { get; set; }
        public string UserPhoto { get; set; }
        public string UserType { get; set; }
    }
}
