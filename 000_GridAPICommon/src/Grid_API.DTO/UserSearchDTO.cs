/*
 * Filters a user search by tag and user type within a client, a user and an artist firm.
 */
namespace Grid_API.DTO
{
    public class UserSearchDTO
    {
        public string ArtistFirmId { get; set; }
        public string ClientId { get; set; }
        public string SearchTag { get; set; }
        public string UserId { get; set; }
        public string UserTypeCode { get; set; }
    }
}
