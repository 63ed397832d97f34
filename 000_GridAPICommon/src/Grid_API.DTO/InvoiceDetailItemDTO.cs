/*
 * One work order line of an invoice detail, with its shoot dates, property address and size, and
 * the InvoiceDetailSubItemDTO products billed under it.
 */
using System.Collections.Generic;

namespace Grid_API.DTO
{
    public class InvoiceDetailItemDTO
    {
        public string EndDateOfShoot { get; set; }
        public List<InvoiceDetailSubItemDTO> Products { get; set; }
        public string PropertyAddress { get; set; }
        public string SquareFeet { get; set; }
        public string StartDateOfShoot { get; set; }
        public string WorkorderID { get; set; }
        public string WorkorderIdentity { get; set; }
    }
}
