/*
 * Ties an embed code and its host URL to a user.
 */
namespace Grid_API.DTO
{
    public class ArtistWOEmbedCode
    {
        public string EmbedCode { get; set; }
        public string EmbedCodeID { get; set; }
        public string HostURL { get; set; }
        public string UserID { get; set; }
    }
}
