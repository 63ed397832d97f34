/*
 * Full invoice detail: the artist block plus four lists (detail items, messages, mileage and misc
 * charges), each null until assigned.
 */
using System.Collections.Generic;

namespace Grid_API.DTO
{
    public class InvoiceDetailDTO
    {
        public InvoiceArtistBasicInfoDTO Artist { get; set; }
        public List<InvoiceDetailItemDTO> DetailItems { get; set; }
        public List<InvoiceMessageDTO> Messages { get; set; }
        public List<InvoiceMileageDTO> Mileages { get; set; }
        public List<InvoiceMiscChargeDTO> MiscCharges { get; set; }
    }
}
