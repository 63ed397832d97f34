/*
 * Describes one artist schedule entry, adding to UserDTO's members the artist's identity, calendar
 * start and end, notes, customer-support details, and product and shoot types. Dates and times are
 * strings split several ways, with full date-time pairs beside separate date and time parts and
 * work-order dates, and none are parsed or checked against each other here.
 */
using System.Collections.Generic;
using Brarolio.Service_DTO;

namespace Grid_API.DTO
{
    public class ArtistScheduleDTO : UserDTO
    {
        public string ArtistCalendarEndDateTime { get; set; }
        public string ArtistCalendarStartDateTime { get; set; }
        public string ArtistEndDate { get; set; }
        public string ArtistEndTime { get; set; }
        public string ArtistId { get; set; }
        public string ArtistName { get; set; }
        public string ArtistNotes { get; set; }
        public string ArtistProductTypes { get; set; }
        public string ArtistShootTypes { get; set; }
        public string ArtistStartDate { get; set; }
        public string ArtistStartTime { get; set; }
        public string ArtistUserId { get; set; }
        public string ArtistWorkOrderProductTypes { get; set; }
        /// <summary>
        /// Null until set; holds a quantity per product type for the work order.
        /// </summary>
        public List<ArtistWorkOrderSpeciality> ArtistWorkOrderSpecialityList { get; set; }
        public string CSNote { get; set; }
        public string CustomerSupportID { get; set; }
        public string CustomerSupportReason { get; set; }
        public string GeneralDetails { get; set; }
        public bool IsFullDay { get; set; }
        public string LastName { get; set; }
        public string ProductTypeID { get; set; }
        public string UserName { get; set; }
        public string WorkOrderEndDate { get; set; }
        public string WorkOrderProductTypes { get; set; }
        public string WorkOrderStartDate { get; set; }
    }
}
