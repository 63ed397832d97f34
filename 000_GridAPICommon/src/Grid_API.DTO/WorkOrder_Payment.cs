/*
 * Input for a work order payment step: the work order id, title and price, the client, artist and
 * artist firm, and the caller's user id, type and token. It also holds an agent-paid flag and an
 * operation status, all as strings.
 */
namespace Grid_API.DTO
{
    public class WorkOrder_Payment
    {
        public string ArtistFirmId { get; set; }
        public string ArtistId { get; set; }
        public string ClientId { get; set; }
        public string IsAgentPayed { get; set; }
        public string Opstatus { get; set; }
        public string TokenId { get; set; }
        public string Userid { get; set; }
        public string UserType { get; set; }
        public string WorkOrderId { get; set; }
        public string WorkOrderPrice { get; set; }
        public string WorkOrderTitle { get; set; }
    }
}
