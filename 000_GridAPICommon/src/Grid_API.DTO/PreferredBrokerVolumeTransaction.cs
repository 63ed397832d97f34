/*
 * One volume-buy transaction, naming the agent, firm, office and work order it concerns. Amount
 * and Discount are strings here, unlike the doubles of PreferredBrokerVolumeBuyDTO, so values
 * moving between the two must be parsed or formatted; CreatedOn is also plain text.
 */
namespace Grid_API.DTO
{
    public class PreferredBrokerVolumeTransaction
    {
        public string AgentID { get; set; }
        public string AgentName { get; set; }
        public string AgentPhotoUrl { get; set; }
        public string Amount { get; set; }
        public string BrokerageFirmID { get; set; }
        public string BrokerageFirmName { get; set; }
        public string CreatedOn { get; set; }
        public string Description { get; set; }
        public string Discount { get; set; }
        public string OfficeName { get; set; }
        public string TransactionID { get; set; }
        public string VolumeTransactionID { get; set; }
        public string WorkorderID { get; set; }
        public string WorkorderIdentity { get; set; }
        public string WorkorderName { get; set; }
    }
}
