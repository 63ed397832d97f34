/*
 * Holds the result of a registration: a message, a bool StatusCode, the registered user and the
 * user data.
 */
using Brarolio.Service_DTO;
namespace Grid_API.DTO
{
    public class UserRegistrationDTO
    {
        public string Message { get; set; }
        public RegisterUser RegisteredUserData { get; set; }
        public bool StatusCode { get; set; }
        public UserDTO UserData { get; set; }
    }
}
