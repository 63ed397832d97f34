/*
 * One event shown for an agent, with the agent's and brokerage's display details. eventIsEnabled
 * starts false and eventType zero; the dates are strings, so nothing ensures start precedes end.
 */
namespace Grid_API.DTO
{
    public class PreferredAgentEvent
    {
        public string agentEmailAddress { get; set; }
        public string agentName { get; set; }
        public string agentPhoto { get; set; }
        public string brokerageLogo { get; set; }
        public string brokerageName { get; set; }
        public string eventEndDate { get; set; }
        public string eventID { get; set; }
        public bool eventIsEnabled { get; set; }
        public string eventName { get; set; }
        public string eventStartDate { get; set; }
        public int eventType { get; set; }
    }
}
