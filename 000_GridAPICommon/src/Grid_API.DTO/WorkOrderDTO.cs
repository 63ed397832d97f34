/*
 * Carries a work order as created or edited. It holds its id and those of its client, user, region
 * and package, the product ids as one string, prices and amount paid, notes, the address, the
 * property and the artist schedule. IsAllDay and IsOnline are bools, and money values are strings.
 * WorkOrderViewDTO nests it.
 */
using System.Collections.Generic;

namespace Grid_API.DTO
{
    public class WorkOrderDTO
    {
        public string AdditionalItemsPrice { get; set; }
        public AddressDTO AddresObj { get; set; }
        public string ArtistNotes { get; set; }
        public List<ArtistScheduleDTO> ArtistScheduleObj { get; set; }
        public string ClientId { get; set; }
        public string EditorNotes { get; set; }
        public string GeneralNotes { get; set; }
        public bool IsAllDay { get; set; }
        public bool IsOnline { get; set; }
        public string MiscDescription { get; set; }
        public string Note { get; set; }
        public string PackageId { get; set; }
        public string ProductIds { get; set; }
        public PropertyDTO PropertyObj { get; set; }
        public string RegionId { get; set; }
        public string TokenID { get; set; }
        public string UserId { get; set; }
        public string WorkOrderAmountPaid { get; set; }
        public string WorkOrderId { get; set; }
        public string WorkOrderPrice { get; set; }
    }
}
