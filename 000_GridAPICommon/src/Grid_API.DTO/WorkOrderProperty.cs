/*
 * Wraps only the property of a work order.
 */
namespace Grid_API.DTO
{
    public class WorkOrderProperty
    {
        public PropertyDTO PropertyObj { get; set; }
    }
}
