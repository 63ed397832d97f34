/*
 * Bundles a WorkOrderBasicInfo and a WorkOrderDTO so both travel as one object.
 */
namespace Grid_API.DTO
{
    public class AddWorkOrderDTO
    {
        public WorkOrderBasicInfo basicWorkOrderInfo { get; set; }
        public WorkOrderDTO workOrderDTO { get; set; }
    }
}
