/*
 * One agent of a brokerage, with contact, photo and bio media strings, the firm's ID and name, and
 * the agent's own IDs. IsAdminNotification and IsEnabled start false, and VolumeBuyDiscount and
 * VolumeBuyPercent are doubles starting at zero.
 */
namespace Grid_API.DTO
{
    public class PreferredBrokerAgent
    {
        public string AgentAddress { get; set; }
        public string AgentEmailAddress { get; set; }
        public string AgentID { get; set; }
        public string AgentName { get; set; }
        public string AgentPhoneNumber { get; set; }
        public string AgentPhotoUrl { get; set; }
        public string BioHeroUrl { get; set; }
        public string BioVideoSDUrl { get; set; }
        public string BioVideoUrl { get; set; }
        public string BrokerageFirmId { get; set; }
        public string BrokerageFirmName { get; set; }
        public bool IsAdminNotification { get; set; }
        public bool IsEnabled { get; set; }
        public string Nickname { get; set; }
        /// <summary>
        /// Office is a single nested BrokerageOffice and stays null until one is set.
        /// </summary>
        public BrokerageOffice Office { get; set; }
        public string PreferredAgentID { get; set; }
        public string UserID { get; set; }
        public double VolumeBuyDiscount { get; set; }
        public double VolumeBuyPercent { get; set; }
    }
}
