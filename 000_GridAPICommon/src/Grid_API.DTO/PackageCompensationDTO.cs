/*
 * Compensation setup for one package and its products. DefaultCompensation is a string paired with
 * the IsPercentage flag, so how to read it depends on that flag. The four flags start false, and
 * Products holds per-product ProductCompensationDTO entries, null until set.
 */
using System.Collections.Generic;

namespace Grid_API.DTO
{
    public class PackageCompensationDTO
    {
        public string DefaultCompensation { get; set; }
        public bool IsActive { get; set; }
        public bool IsDefault { get; set; }
        public bool IsPercentage { get; set; }
        public bool IsRequired { get; set; }
        public string PackageDescription { get; set; }
        public string PackageID { get; set; }
        public string PackageName { get; set; }
        public string PackagePrice { get; set; }
        public List<ProductCompensationDTO> Products { get; set; }
    }
}
