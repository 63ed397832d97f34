/*
 * Holds one artist payroll invoice with its work-order lines. The fee and amounts are decimals,
 * while invoice and shoot dates are strings, and nothing here sums the lines into ItemAmount or
 * the fee.
 */
using System.Collections.Generic;

namespace Grid_API.DTO
{
    public class CustomArtistPayrollInvoice
    {
        public decimal ArtistFee { get; set; }
        public string ArtistID { get; set; }
        public string ArtistName { get; set; }
        public List<CustomArtistPayrollWO> ArtistPayrollWOs { get; set; }
        public string EndDateOfShoot { get; set; }
        public string InvoiceDate { get; set; }
        public int InvoiceNo { get; set; }
        public decimal ItemAmount { get; set; }
        public decimal MileageAmount { get; set; }
        public decimal MiscAmount { get; set; }
        public string MiscDesc { get; set; }
        public string StartDateOfShoot { get; set; }
    }
}
