/*
 * Carries an artist's full profile on top of UserDTO's members: contact data, addresses, service
 * areas, products, equipment, background info, ratings and the artist's complete and incomplete
 * work orders. Nested objects and lists are null on a new instance, so a caller fills only the
 * parts it needs and readers must check for null.
 */
using Brarolio.Service_DTO;
using System.Collections.Generic;

namespace Grid_API.DTO
{
    public class ArtistDTO : UserDTO
    {
        public AddressDTO Address { get; set; }
        /// <summary>
        /// Separate from Address.AddressID; nothing here keeps the two equal.
        /// </summary>
        public int AddressID { get; set; }
        public string AlternateContactNumber { get; set; }
        public string AlternateEmailAddress { get; set; }
        public string AlternatePhoneNumber { get; set; }
        public List<AreaDTO> Area { get; set; }
        public string ArtistFirmID { get; set; }
        public string ArtistId { get; set; }
        public string ArtistType { get; set; }
        public string BioVideoURL { get; set; }
        public string ClientID { get; set; }
        public string CoverImageURL { get; set; }
        public string CreatedOn { get; set; }
        public string DateOfBirth { get; set; }
        public string Description { get; set; }
        public ArtistEquipment Equipment { get; set; }
        public string Gender { get; set; }
        public ArtistInfo Info { get; set; }
        /// <summary>
        /// False on a new instance, as are IsFirm and IsStaffArtist.
        /// </summary>
        public bool Isactive { get; set; }
        public bool IsFirm { get; set; }
        public bool IsStaffArtist { get; set; }
        public string LastModifiedOn { get; set; }
        public string LastName { get; set; }
        public string LicenseName { get; set; }
        public string LoginSource { get; set; }
        public MailAddressDTO MailAddress { get; set; }
        public string MinRate { get; set; }
        public string ModifiedBy { get; set; }
        /// <summary>
        /// An ordinary string property; this type neither hashes nor masks it.
        /// </summary>
        public string Password { get; set; }
        public string PhoneNumber { get; set; }
        public string PrimaryContactNumber { get; set; }
        public List<ProductDTO> Product { get; set; }
        public ArtistRatings Ratings { get; set; }
        public string Salutation { get; set; }
        /// <summary>
        /// Kept apart from Area though it holds the same AreaDTO type.
        /// </summary>
        public List<AreaDTO> SecondaryArea { get; set; }
        public string ServiceProvider { get; set; }
        public string SmsAddress { get; set; }
        public string Title { get; set; }
        public string UserName { get; set; }
        public List<WorkOrderBasicInfo> WorkOrderComplete { get; set; }
        public List<WorkOrderBasicInfo> WorkOrderInComplete { get; set; }
    }
}
