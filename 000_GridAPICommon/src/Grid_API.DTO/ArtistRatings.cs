/*
 * Holds five category ratings, each as a string, so averaging or sorting them needs parsing first.
 */
namespace Grid_API.DTO
{
    public class ArtistRatings
    {
        public string CustomerServiceRating { get; set; }
        public string DSLRVideogarohyRating { get; set; }
        public string OtherVideoGraphyRating { get; set; }
        public string PhotographyRating { get; set; }
        public string SteadyCamRating { get; set; }
    }
}
