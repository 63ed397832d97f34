/*
 * Holds package-type work order rows for one period, bounded by start and end date strings.
 */
using System.Collections.Generic;

namespace Grid_API.DTO
{
    public class SummaryPackageTypeWorkOrderData
    {
        public string EndDate { get; set; }
        public List<PackageTypeWorkOrder> PackageTypeWorkOrders { get; set; }
        public string StartDate { get; set; }
    }
}
