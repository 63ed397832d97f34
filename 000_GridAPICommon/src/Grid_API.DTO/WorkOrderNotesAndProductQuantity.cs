/*
 * Combines a list of work order notes with artist specialities, a package name and a product names
 * string.
 */
using System.Collections.Generic;

namespace Grid_API.DTO
{
    public class WorkOrderNotesAndProductQuantity
    {
        public List<ArtistWorkOrderSpeciality> ArtistWorkOrderSpeciality { get; set; }
        public string Packagename { get; set; }
        public string Productnames { get; set; }
        public List<WorkOrderNotes> WorkOrderNotes { get; set; }
    }
}
