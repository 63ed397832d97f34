/*
 * One listing on an agent's page, tying a work order and its folder to a property's name, price
 * and status. visible is the only bool and visibleIndex the only int, false and zero on a new
 * instance; everything else is a string.
 */
namespace Grid_API.DTO
{
    public class PreferredAgentListing
    {
        public string agentUserID { get; set; }
        public string folderID { get; set; }
        public string heroImageUrl { get; set; }
        public string propertyName { get; set; }
        public string propertyPrice { get; set; }
        public string propertyStatus { get; set; }
        public bool visible { get; set; }
        public int visibleIndex { get; set; }
        public string workorderID { get; set; }
        public string workorderIdentity { get; set; }
        public string workorderName { get; set; }
        public string workorderStatus { get; set; }
    }
}
