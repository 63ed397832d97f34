/*
 * One lead for an agent: contact details, property address, date and a number, all strings.
 */
namespace Grid_API.DTO
{
    public class PreferredAgentLead
    {
        public string emailAddress { get; set; }
        public string leadAgent { get; set; }
        public string leadDate { get; set; }
        public string number { get; set; }
        public string phoneNumber { get; set; }
        public string propertyAddress { get; set; }
    }
}
