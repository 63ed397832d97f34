/*
 * Search query over brokerage listings: name filters, a date range, OrderBy and paging, all as
 * strings the reader must parse.
 */
namespace Grid_API.DTO
{
    public class PreferredBrokerSearchByQueryDTO
    {
        public string AgentName { get; set; }
        public string BrokerageFirmName { get; set; }
        public string EndDate { get; set; }
        public string OfficeName { get; set; }
        public string OrderBy { get; set; }
        public string PageNumber { get; set; }
        public string Pagesize { get; set; }
        public string StartDate { get; set; }
        public string WorkorderName { get; set; }
    }
}
