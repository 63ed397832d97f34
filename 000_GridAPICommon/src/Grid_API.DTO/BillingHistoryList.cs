/*
 * Wraps BillingHistory entries; the list is null until set.
 */
using System.Collections.Generic;

namespace Grid_API.DTO
{
    public class BillingHistoryList
    {
        public List<BillingHistory> ListOfBillingHistory { get; set; }
    }
}
