/*
 * Wraps one list of CustomArtistPayrollInvoice entries, null until assigned.
 */
using System.Collections.Generic;

namespace Grid_API.DTO
{
    public class ListCustomArtistPayroll
    {
        public List<CustomArtistPayrollInvoice> ArtistPayrollInvoice { get; set; }
    }
}
