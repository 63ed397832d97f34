/*
 * Gathers the filters for an artist schedule lookup: firm, artist, area, date ranges, a location
 * and ProductIds, all as strings, so any date or coordinate parsing falls to the receiver.
 */
namespace Grid_API.DTO
{
    public class ArtistScheduleInputDTO
    {
        public string AreaId { get; set; }
        public string ArtistFirmId { get; set; }
        public string ArtistUserId { get; set; }
        public string CurrentEndDate { get; set; }
        public string CurrentStartDate { get; set; }
        public string EndDate { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string ProductIds { get; set; }
        public string PropertyTitle { get; set; }
        public string StartDate { get; set; }
    }
}
