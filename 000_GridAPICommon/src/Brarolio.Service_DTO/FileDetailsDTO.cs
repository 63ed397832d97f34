/*
 * Carries a folder request to DAMSDataAccessLayer. NewFolderCreation sends its fields as procedure
 * parameters and writes the created folder's id back into AssetId.
 */
namespace Brarolio.Service_DTO
{
    public class FileDetailsDTO
    {
        public string AssetId { get; set; }
        public string AssetName { get; set; }
        public string AssetTypeCode { get; set; }
        public string ClientId { get; set; }
        public string ContextID { get; set; }
        public string ParentId { get; set; }
        public string Thumbnail { get; set; }
        public string TokenID { get; set; }
        public string UserUniqueID { get; set; }
    }
}
