/*
 * Lead search query for one agent; page number and size, dates and sort column all arrive as
 * strings to parse.
 */
namespace Grid_API.DTO
{
    public class PreferredAgentLeadSearchByQueryDTO
    {
        public string AgentID { get; set; }
        public string EndDate { get; set; }
        public string PageNumber { get; set; }
        public string PageSize { get; set; }
        public string SortColumn { get; set; }
        public string StartDate { get; set; }
        public string Unit { get; set; }
    }
}
