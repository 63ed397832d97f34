/*
 * Describes one uploaded file: its client, folder and context, the uploading user and IP address,
 * and the original name, extension, type and size. It also holds the file, short and thumbnail
 * URLs, and the upload id and status. Every value, size included, is a string.
 */
namespace Grid_API.DTO
{
    public class UploadFileInfo
    {
        public string ClientFolderId { get; set; }
        public string ClientId { get; set; }
        public string ContextId { get; set; }
        public string FileExtension { get; set; }
        public string FileId { get; set; }
        public string FileShortURL { get; set; }
        public string FileSize { get; set; }
        public string FileType { get; set; }
        public string FileURL { get; set; }
        public string IpAddress { get; set; }
        public string OriginalFileName { get; set; }
        public string ThumbNailURL { get; set; }
        public string UneditedUpload { get; set; }
        public string UplaodStatus { get; set; }
        public string UploadId { get; set; }
        public string UserUniqueId { get; set; }
    }
}
