/*
 * Ties a region and a package to a compensation; every value, IsPercentage included, is a string.
 */
namespace Grid_API.DTO
{
    public class RegionPackageCompensation
    {
        public string Compensation { get; set; }
        public string IsPercentage { get; set; }
        public string PackageID { get; set; }
        public string RegionID { get; set; }
    }
}
