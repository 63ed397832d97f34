/*
 * Holds one region's row of a shoot graph: the average work order price and a number for the
 * current and last year, all as strings.
 */
namespace Grid_API.DTO
{
    public class ShootReportByRegion
    {
        public string CurrentAverageWorkOrderPrice { get; set; }
        public string CurrentYearNumber { get; set; }
        public string LastAverageWorkOrderPrice { get; set; }
        public string LastYearNumber { get; set; }
        public string RegionId { get; set; }
        public string RegionName { get; set; }
    }
}
