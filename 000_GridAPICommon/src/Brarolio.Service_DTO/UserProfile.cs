/*
 * Holds a user's id, first name and e-mail address.
 */
namespace Brarolio.Service_DTO
{
    public class UserProfile
    {
        public string EmailID { get; set; }
        public string FirstName { get; set; }
        public string UserID { get; set; }
    }
}
