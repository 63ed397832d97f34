/*
 * One listing row across a brokerage, naming the agent, firm and office and the work order and
 * property it covers. Every value is a string, price, beds, baths and shoot date included, so
 * sorting or filtering on them compares text unless a reader parses first; for example "900" sorts
 * after "1000" as text.
 */
namespace Grid_API.DTO
{
    public class PreferredBrokerListing
    {
        public string AgentName { get; set; }
        public string agentUserID { get; set; }
        public string BrokerageFirmName { get; set; }
        public string folderID { get; set; }
        public string heroImageUrl { get; set; }
        public string OfficeName { get; set; }
        public string propertyBaths { get; set; }
        public string propertyBeds { get; set; }
        public string propertyCity { get; set; }
        public string propertyName { get; set; }
        public string propertyPrice { get; set; }
        public string propertyState { get; set; }
        public string propertyStatus { get; set; }
        public string shootDate { get; set; }
        public string workorderID { get; set; }
        public string workorderIdentity { get; set; }
        public string workorderName { get; set; }
        public string workorderStatus { get; set; }
    }
}
