/*
 * Describes one artist in a schedule result: identity, photo, location, travel radius, status, and
 * the work order's product types and specialities. Every field is a string except the speciality
 * list, so Latitude, Longitude and TravelRadius need parsing before use.
 */
using System.Collections.Generic;

namespace Grid_API.DTO
{
    public class ArtistScheduleOutputDTO
    {
        public string AddressLine1 { get; set; }
        public string ArtistId { get; set; }
        public string ArtistType { get; set; }
        public List<ArtistWorkOrderSpeciality> ArtistWorkOrderSpecialityList { get; set; }
        public string Description { get; set; }
        public string DisplayName { get; set; }
        public string GeneralDetails { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string Status { get; set; }
        public string TravelRadius { get; set; }
        public string UserId { get; set; }
        public string UserPhoto { get; set; }
        public string WorkOrderProductTypes { get; set; }
    }
}
