/*
 * Public profile of one agent: contact, title, photo, theme color and brokerage branding as
 * strings, with preferredAgentType also a string.
 */
using System.Collections.Generic;

namespace Grid_API.DTO
{
    public class PreferredAgentInfo
    {
        public string agentEmailAddress { get; set; }
        public string agentID { get; set; }
        public string agentName { get; set; }
        public string agentPhoneNumber { get; set; }
        public string agentPhotoUrl { get; set; }
        public string agentTitle { get; set; }
        public string brandedThemeColor { get; set; }
        public string brokerageFirmLogo { get; set; }
        public string brokerageFirmName { get; set; }
        /// <summary>
        /// listings holds the agent's PreferredAgentListing items and is null until assigned, so an
        /// agent without listings may arrive as null or as an empty list.
        /// </summary>
        public List<PreferredAgentListing> listings { get; set; }
        public string preferredAgentType { get; set; }
        public string userID { get; set; }
    }
}
