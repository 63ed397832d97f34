/*
 * A package type with its work order count, held as a string.
 */
namespace Grid_API.DTO
{
    public class PackageTypeWorkOrder
    {
        public string PackageType { get; set; }
        public string PackageTypeId { get; set; }
        public string WorkOrderCount { get; set; }
    }
}
