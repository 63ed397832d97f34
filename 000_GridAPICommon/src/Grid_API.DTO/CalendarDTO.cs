/*
 * Describes one calendar event with subject, type, colour and icon. Start and End are strings that
 * nothing here parses or orders, and AllDay is a separate flag.
 */
namespace Grid_API.DTO
{
    public class CalendarDTO
    {
        public bool AllDay { get; set; }
        public string CalendarTypeID { get; set; }
        public string ClientId { get; set; }
        public string Description { get; set; }
        public string End { get; set; }
        public string EventID { get; set; }
        public string EventColor { get; set; }
        public string EventIcon { get; set; }
        public string EventType { get; set; }
        public string Start { get; set; }
        public string Subject { get; set; }
        public string TokenID { get; set; }
        public string UserUniqueID { get; set; }
    }
}
