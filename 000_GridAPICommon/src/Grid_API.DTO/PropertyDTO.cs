/*
 * Describes one property listing: title, description, price and status as strings, with type,
 * sub-type and room counts as shorts.
 */
namespace Grid_API.DTO
{
    public class PropertyDTO
    {
        public string ListingStatus { get; set; }
        public string MISNumber { get; set; }
        public short PropertType { get; set; }
        public string PropertyDescription { get; set; }
        public string PropertyPrice { get; set; }
        public string PropertyTitle { get; set; }
        public short SubPropertType { get; set; }
        /// <summary>
        /// The bathroom and bedroom counts are shorts and start at zero, yet TotalHalfBathRoomCount
        /// and both square-foot totals are strings, so they need parsing before any arithmetic.
        /// </summary>
        public short TotalBathRoomCount { get; set; }
        public short TotalBedroomCount { get; set; }
        public string TotalHalfBathRoomCount { get; set; }
        public string TotalSquareFootHouse { get; set; }
        public string TotalSquarFootLand { get; set; }
    }
}
