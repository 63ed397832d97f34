/*
 * Holds an artist's background answers: device and vehicle flags, OS versions, internet speeds,
 * travel radius and hours. ArtistLevel is the only number; speeds, radius and weekly hours are
 * strings, so comparing them needs parsing, and every bool starts false, which cannot be told
 * apart from an answered no.
 */
namespace Grid_API.DTO
{
    public class ArtistInfo
    {
        public int ArtistLevel { get; set; }
        public string DrivingLicenseNumber { get; set; }
        public string EmpOrFreelance { get; set; }
        public string GeneralNotes { get; set; }
        public bool HasBroadbandConnection { get; set; }
        public bool HasMac { get; set; }
        public bool HasPC { get; set; }
        public bool HasSmartPhone { get; set; }
        public bool HaveVehicle { get; set; }
        public string HoursOfAvailabilityPerWeek { get; set; }
        public string InternetDownloadSpeed { get; set; }
        public string InternetUploadSpeed { get; set; }
        public bool IsCertified { get; set; }
        public bool Isconvicted { get; set; }
        public string MacOSVersion { get; set; }
        public string PCOSVersion { get; set; }
        public bool RequireTraining { get; set; }
        public string SPOSVersion { get; set; }
        public string TravelRadius { get; set; }
    }
}
