/*
 * Defines one package: name, description, price and time as strings, the areas it applies to and
 * the ProductDTO items it bundles. Both lists are null until assigned, with several ID strings
 * alongside.
 */
using System.Collections.Generic;

namespace Grid_API.DTO
{
    public class PackageDTO
    {
        public List<AreaDTO> Area { get; set; }
        public string ArtistFirmID { get; set; }
        public string ClientID { get; set; }
        public string ModifiedBy { get; set; }
        public string PackageDescription { get; set; }
        public string PackageID { get; set; }
        public string PackageName { get; set; }
        public string PackagePrice { get; set; }
        public string PackageTime { get; set; }
        public List<ProductDTO> Product { get; set; }
        public string TokenID { get; set; }
        public string UserID { get; set; }
    }
}
