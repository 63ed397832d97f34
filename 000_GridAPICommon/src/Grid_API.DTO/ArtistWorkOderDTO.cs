/*
 * Bundles a work order's basic info with a note, property type and its speciality list.
 */
using System.Collections.Generic;

namespace Grid_API.DTO
{
    public class ArtistWorkOderDTO
    {
        public string NoteToArtist { get; set; }
        public string PropertyType { get; set; }
        public WorkOrderBasicInfo workOrderInfo { get; set; }
        public List<ArtistWorkOrderSpeciality> workorderSpeciality { get; set; }
    }
}
