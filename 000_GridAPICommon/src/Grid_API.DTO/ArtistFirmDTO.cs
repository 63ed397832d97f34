/*
 * Describes an artist firm with its speciality list, editor and QC flags, license type, and
 * UserID, TokenID and stripetoken strings. Specialities is null until set and both flags start
 * false, so an unset firm reads as having neither editor nor QC.
 */
using System.Collections.Generic;

namespace Grid_API.DTO
{
    public class ArtistFirmDTO
    {
        public string ArtistFirmID { get; set; }
        public string ArtistFirmName { get; set; }
        public string ArtistId { get; set; }
        public string Description { get; set; }
        public string DisplayName { get; set; }
        public string EmailID { get; set; }
        public bool HasEditor { get; set; }
        public bool HasQC { get; set; }
        public string LicenseType { get; set; }
        public string ModifiedBy { get; set; }
        public List<SpecialitiesDTO> Specialities { get; set; }
        public string stripetoken { get; set; }
        public string TokenID { get; set; }
        public string UserID { get; set; }
    }
}
