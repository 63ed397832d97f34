/*
 * Holds the fields the user procedures exchange. UserCommand sends every field except UserID as a
 * parameter, and UserFromRow reads six profile fields back from a result row.
 */
namespace Brarolio.Service_DTO
{
    // Base of the Grid user DTOs (ArtistDTO, CustomerDTO, ArtistScheduleDTO, ...).
    public class UserDTO
    {
        public string CreatedBy { get; set; }
        public string DisplayName { get; set; }
        public string EmailID { get; set; }
        public string FirstName { get; set; }
        public string TokenID { get; set; }
        public string UserID { get; set; }
        public string UserPhoto { get; set; }
        public string UserType { get; set; }
    }
}
