using Brarolio.Service_DTO;

namespace Grid_API.DTO
{
    // A user of the user store, with the fields its profile carries.
    public class GenericUserDTO : UserDTO
    {
    }
}
