/*
 * Agent totals as ints; nothing here checks that the per-level counts add up to TotalAgentCount.
 */
namespace Grid_API.DTO
{
    public class PreferredAgentCount
    {
        public int BasicAgentCount { get; set; }
        public int CurrentWeekAgentCount { get; set; }
        public int PlusAgentCount { get; set; }
        public int SpecialAgentCount { get; set; }
        public int SuperAgentCount { get; set; }
        public int TotalAgentCount { get; set; }
    }
}
