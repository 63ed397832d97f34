/*
 * Holds a registered user's Id and firm id; UserRegistrationDTO carries it.
 */
namespace Grid_API.DTO
{
    public class RegisterUser
    {
        public string FirmID { get; set; }
        public string Id { get; set; }
    }
}
