/*
 * Locates one artist region: Latitude and Longitude are doubles here, unlike the string
 * coordinates on AddressDTO, and ArtistRegionID is an int while RegionID is a separate string.
 */
namespace Grid_API.DTO
{
    public class ArtistArea
    {
        public string ArtistId { get; set; }
        public int ArtistRegionID { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string GeoCode { get; set; }
        public bool IsHomeLocation { get; set; }
        public double Latitude { get; set; }
        public string LocationDetail { get; set; }
        public double Longitude { get; set; }
        public string RegionID { get; set; }
        public string SearchText { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
    }
}
