/*
 * Describes an action a user takes on a work order, such as a reshoot or re-edit. It holds the
 * reason, the actor, the amounts to charge the agent and the artist, and the artist and editor
 * shoot types. IsAgentCharged, IsReEdit and IsReshoot are bools; the other flags are strings.
 */
namespace Grid_API.DTO
{
    public class WorkOrderActionRequired
    {
        public string ActorBehindAction { get; set; }
        public string AmountToBeChargedFromAgent { get; set; }
        public string AmountToBeChargedFromArtist { get; set; }
        public string ArtistShootTypes { get; set; }
        public string CustomerSupportID { get; set; }
        public string EditorShootTypes { get; set; }
        public bool IsAgentCharged { get; set; }
        public string IsArtistCompensationDeducted { get; set; }
        public string IsCustomerSupport { get; set; }
        public bool IsReEdit { get; set; }
        public bool IsReshoot { get; set; }
        public string OtherReason { get; set; }
        public string Reason { get; set; }
        public string UserID { get; set; }
        public string WorkOrderID { get; set; }
    }
}
