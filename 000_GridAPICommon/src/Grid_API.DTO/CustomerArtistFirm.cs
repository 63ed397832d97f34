/*
 * Groups an agent's artist firms and brokerages in two lists, both null until set.
 */
using System.Collections.Generic;

namespace Grid_API.DTO
{
    public class CustomerArtistFirm
    {
        public string AgentId { get; set; }
        public List<ArtistFirmDTO> ArtistFirm { get; set; }
        public List<BrokerageDTO> Brokerage { get; set; }
        public bool IsZillowPremierAgent { get; set; }
        public string UserID { get; set; }
    }
}
