/*
 * Names one attached file and the path where it is stored, both as strings.
 */
namespace Grid_API.DTO
{
    public class FileAttachments
    {
        public string FileName { get; set; }
        public string FilePath { get; set; }
    }
}
