/*
 * A sales person as a name and a userID string.
 */
namespace Grid_API.DTO
{
    public class PreferredAgentSalesPerson
    {
        public string name { get; set; }
        public string userID { get; set; }
    }
}
