/*
 * Holds a point as latitude and longitude, both doubles.
 */
namespace Grid_API.DTO
{
    public class locationDTO
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
