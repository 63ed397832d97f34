/*
 * Request body with a single TokenId string and nothing else.
 */
namespace Grid_API.DTO
{
    public class FirmUsersFetchDTO
    {
        public string TokenId { get; set; }
    }
}
