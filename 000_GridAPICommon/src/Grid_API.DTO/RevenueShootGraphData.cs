/*
 * Wraps the per-region shoot rows that FetchRevenueShootReport fills from its result.
 */
using System.Collections.Generic;

namespace Grid_API.DTO
{
    public class RevenueShootGraphData
    {
        public List<ShootReportByRegion> ShootReportByRegions { get; set; }
    }
}
