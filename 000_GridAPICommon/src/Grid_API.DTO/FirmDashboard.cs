/*
 * Summary for a firm dashboard: seven totals kept as strings plus two lists of locationDTO points.
 * Both lists stay null until assigned, so readers must check before iterating.
 */
using System.Collections.Generic;

namespace Grid_API.DTO
{
    public class FirmDashboard
    {
        public List<locationDTO> lstOfArtistMapping { get; set; }
        public List<locationDTO> lstOfShoots { get; set; }
        public string TotalBrokerages { get; set; }
        public string TotalCustomers { get; set; }
        public string TotalPackages { get; set; }
        public string TotalProducts { get; set; }
        public string TotalRegions { get; set; }
        public string TotalShoots { get; set; }
        public string TotalUsers { get; set; }
    }
}
