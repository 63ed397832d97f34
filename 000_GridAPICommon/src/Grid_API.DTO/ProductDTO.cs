/*
 * Defines one product with name, description, price, quantity, time and experience as strings,
 * plus the areas it applies to. IsPackage is the only flag and starts false; Area stays null until
 * assigned, and ID strings tie the product to a type, firm and client.
 */
using System.Collections.Generic;

namespace Grid_API.DTO
{
    public class ProductDTO
    {
        public List<AreaDTO> Area { get; set; }
        public string ArtistFirmID { get; set; }
        public string ClientID { get; set; }
        public string Experience { get; set; }
        public bool IsPackage { get; set; }
        public string ModifiedBy { get; set; }
        public string ProductDescription { get; set; }
        public string ProductID { get; set; }
        public string ProductName { get; set; }
        public string ProductPrice { get; set; }
        public string ProductQuantity { get; set; }
        public string ProductTime { get; set; }
        public string ProductTypeID { get; set; }
    }
}
