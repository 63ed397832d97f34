/*
 * Links a user and their display name and photo to a connection id.
 */
namespace Grid_API.DTO
{
    public class ConnectedUserDTO
    {
        public string ClientId { get; set; }
        public string ConnectionId { get; set; }
        public string UserDisplayName { get; set; }
        public string UserId { get; set; }
        public string UserPhoto { get; set; }
    }
}
