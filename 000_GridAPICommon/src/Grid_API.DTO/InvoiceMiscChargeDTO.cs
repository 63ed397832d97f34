/*
 * One extra charge with a description, a price and the file ID and URLs of its receipt.
 */
namespace Grid_API.DTO
{
    public class InvoiceMiscChargeDTO
    {
        public string BillablePrice { get; set; }
        public string Description { get; set; }
        public string ReceiptFileID { get; set; }
        public string ReceiptImageUrl { get; set; }
        public string ReceiptThumbUrl { get; set; }
    }
}
