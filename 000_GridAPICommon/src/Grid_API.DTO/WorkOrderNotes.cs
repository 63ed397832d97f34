/*
 * Gathers the notes and preferences attached to a work order. These are general, editor, CS, QC,
 * artist and editing notes, agent and broker edit preferences with their verified markers, and the
 * agent's name and website. It also holds the cancellation amount and type, product types, and
 * house and land square footage. IsLeadGenEnabled is the only bool; every other value, numbers
 * included, is a string. WorkOrderNotesAndProductQuantity carries a list of these.
 */
namespace Grid_API.DTO
{
    public class WorkOrderNotes
    {
        public string AgentEditPreference { get; set; }
        public string AgentEditPreferenceVerified { get; set; }
        public string AgentFirstName { get; set; }
        public string AgentLastName { get; set; }
        public string AgentName { get; set; }
        public string AgentWebSite { get; set; }
        public string BrokerEditPreference { get; set; }
        public string BrokerEditPreferenceVerified { get; set; }
        public string CancellationAmount { get; set; }
        public string CancellationType { get; set; }
        public string CSNotes { get; set; }
        public string EditorNotes { get; set; }
        public string GeneralNotes { get; set; }
        public bool IsLeadGenEnabled { get; set; }
        public string NoteToArtist { get; set; }
        public string NoteToEditing { get; set; }
        public string NoteToEditor { get; set; }
        public string ProductTypes { get; set; }
        public string QCNotes { get; set; }
        public string TokenID { get; set; }
        public string TotalSquarefootHouse { get; set; }
        public string TotalSquarefootLand { get; set; }
        public string UserID { get; set; }
        public string WorkOrderID { get; set; }
        public string WorkOrderIdentity { get; set; }
        public string WorkOrderStatus { get; set; }
    }
}
