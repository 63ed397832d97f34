/*
 * Holds per-region shoot rows for a current and a previous period, with each period bounded by
 * start and end date strings.
 */
using System.Collections.Generic;

namespace Grid_API.DTO
{
    public class ShootGraphData
    {
        public string CurrentEndDate { get; set; }
        public string CurrentStartDate { get; set; }
        public string PrevEndDate { get; set; }
        public string PrevStartDate { get; set; }
        public List<ShootReportByRegion> ShootReportByRegions { get; set; }
    }
}
