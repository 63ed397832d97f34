/*
 * Generic reply holding data of type T, a message and a string RCode.
 */
namespace Grid_API.DTO
{
    public class WorkOrderResponse<T>
    {
        public T Data { get; set; }
        public string Message { get; set; }
        public string RCode { get; set; }
    }
}
