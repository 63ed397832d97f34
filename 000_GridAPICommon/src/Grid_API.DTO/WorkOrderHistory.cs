/*
 * One entry in a work order's history: the action, notes and creation time, plus the acting user's
 * id, names, type and photo. All values are strings.
 */
namespace Grid_API.DTO
{
    public class WorkOrderHistory
    {
        public string Action { get; set; }
        public string CreatedOn { get; set; }
        public string DisplayName { get; set; }
        public string FirstName { get; set; }
        public string HistoryID { get; set; }
        public string LastName { get; set; }
        public string Notes { get; set; }
        public string NotesByUsers { get; set; }
        public string UserID { get; set; }
        public string UserPhoto { get; set; }
        public string UserType { get; set; }
        public string WorkOrderID { get; set; }
    }
}
