/*
 * Input for changing a work order's package: package, price, product, region and work order, plus
 * the caller's user and token ids, all as strings.
 */
namespace Grid_API.DTO
{
    public class UpdatePackageDTO
    {
        public string PackageId { get; set; }
        public string PackagePrice { get; set; }
        public string ProductId { get; set; }
        public string RegionId { get; set; }
        public string TokenId { get; set; }
        public string UserId { get; set; }
        public string WorkOrderId { get; set; }
    }
}
