/*
 * Names a task, its work order and a user; HideClaimTask sends each of them as a string.
 */
namespace Grid_API.DTO
{
    public class TaskDetailsDTO
    {
        public string TaskId { get; set; }
        public string UserID { get; set; }
        public string WorkOrderId { get; set; }
    }
}
