/*
 * One product billed under a work order; BillablePrice and ShootPrice are separate strings, and
 * nothing here ties one to the other.
 */
namespace Grid_API.DTO
{
    public class InvoiceDetailSubItemDTO
    {
        public string BillablePrice { get; set; }
        public string Note { get; set; }
        public string PackageID { get; set; }
        public string ProductDescription { get; set; }
        public string ProductID { get; set; }
        public string ShootPrice { get; set; }
        public string Status { get; set; }
    }
}
