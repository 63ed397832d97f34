/*
 * Query input: a point as Latitude and Longitude strings, plus a firm ID and TokenId.
 */
namespace Grid_API.DTO
{
    public class NearestAreaInputDTO
    {
        public string ArtistFirmId { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string TokenId { get; set; }
    }
}
