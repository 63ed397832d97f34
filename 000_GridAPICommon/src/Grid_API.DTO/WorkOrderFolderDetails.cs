/*
 * Identifies an asset in a work order folder along with its work order, task, client, user and
 * payment details. MarkWorkOrderAsInComplete reads only WorkOrderId and ClientId, parsing both as
 * GUIDs, and UserID, which it passes as text. IsAgentPaid is the only bool.
 */
namespace Grid_API.DTO
{
    public class WorkOrderFolderDetails
    {
        public string AssetId { get; set; }
        public string AssetName { get; set; }
        public string AssetTypeCode { get; set; }
        public string ClientId { get; set; }
        public string ContextID { get; set; }
        public bool IsAgentPaid { get; set; }
        public string MediaType { get; set; }
        public string ParentId { get; set; }
        public string PayPalConfirmId { get; set; }
        public string TaskId { get; set; }
        public string Thumbnail { get; set; }
        public string TokenID { get; set; }
        public string UserID { get; set; }
        public string UserUniqueID { get; set; }
        public string WorkOrderId { get; set; }
        public string WorkOrderStatus { get; set; }
    }
}
