/*
 * Describes an artist firm together with one license; HasEditor and HasQC are the only flags and
 * start false, and everything else is a string.
 */
namespace Grid_API.DTO
{
    public class FirmDTO
    {
        public string ArtistFirmId { get; set; }
        public string ArtistFirmName { get; set; }
        public string ArtistId { get; set; }
        public string Description { get; set; }
        public bool HasEditor { get; set; }
        public bool HasQC { get; set; }
        public string LicenseDescription { get; set; }
        public string LicenseId { get; set; }
        public string LicenseName { get; set; }
    }
}
