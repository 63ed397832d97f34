/*
 * Request for extra items on one work order; ProductIds is one string, not a list, so more than
 * one ID must share it in a form the reader agrees on.
 */
namespace Grid_API.DTO
{
    public class InvoiceAdditionalItems
    {
        public string AdditionalItemsPrice { get; set; }
        public string AgentId { get; set; }
        public string ClientId { get; set; }
        public string PackageId { get; set; }
        public string ProductIds { get; set; }
        public string TokenId { get; set; }
        public string UserId { get; set; }
        public string WorkOrderId { get; set; }
    }
}
