/*
 * Describes one package offered in an area, with its products, price and compensation. Price,
 * Compensation and PackageTime are strings, OfferTypeID is the only int, and IsDefault and
 * IsDefaultOnline are separate flags, each false on a new instance.
 */
using System.Collections.Generic;

namespace Grid_API.DTO
{
    public class AreaPackageDTO
    {
        public string AreaID { get; set; }
        public string AreaPackageID { get; set; }
        public string Compensation { get; set; }
        public bool IsDefault { get; set; }
        public bool IsDefaultOnline { get; set; }
        public bool IsPercentage { get; set; }
        public int OfferTypeID { get; set; }
        public string PackageDescription { get; set; }
        public string PackageID { get; set; }
        public string PackageName { get; set; }
        public List<PackageProducts> PackageProductList { get; set; }
        public string PackageTime { get; set; }
        public string PackagetypeID { get; set; }
        public string Price { get; set; }
    }
}
