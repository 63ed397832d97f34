/*
 * One product in a package, with its price, quantity and type kept as strings.
 */
namespace Grid_API.DTO
{
    public class PackageProducts
    {
        public string ProductId { get; set; }
        public string ProductName { get; set; }
        public string ProductPrice { get; set; }
        public string ProductQuantity { get; set; }
        public string ProductType { get; set; }
    }
}
